#!/bin/sh
# The update server on 127.0.0.1 (Debian's vsftpd; no stand-in is written): local user ftpupd whose home holds
# wwwroot/ZALLETRASupdate/<version>/ZALLETRASupdate.dat and the new files that staticUpdate.Start downloads,
# and wwwroot/ZALLETRA/Users/ where staticUpdate.SaveIpsToBrigServer writes the services' address.
# It points the server's Brig.BrG (staticApi.JiaMi of url|user|password|) at this server.
set -e
PASS=${FTP_PASSWORD:-Pelle#Tro1}
id ftpupd >/dev/null 2>&1 || useradd -m -d /srv/ftpupd -s /bin/sh ftpupd
echo "ftpupd:$PASS" | chpasswd
mkdir -p /srv/ftpupd/wwwroot/ZALLETRASupdate /srv/ftpupd/wwwroot/ZALLETRA/Users
chown -R ftpupd /srv/ftpupd/wwwroot
cat > /etc/vsftpd.conf <<CONF
listen=YES
listen_address=127.0.0.1
anonymous_enable=NO
local_enable=YES
write_enable=YES
local_umask=022
pasv_enable=YES
pasv_address=127.0.0.1
secure_chroot_dir=/var/run/vsftpd/empty
pam_service_name=vsftpd
seccomp_sandbox=NO
CONF
mkdir -p /var/run/vsftpd/empty
pgrep -x vsftpd >/dev/null || (vsftpd /etc/vsftpd.conf &)
bin=../PelleTro/bin/Debug/net48
mkdir -p "$bin"
python3 -c "import sys;k=b'PelleTro@ZALLETRA';d=sys.argv[1].encode();print(''.join('%02X'%(b^k[i%len(k)]) for i,b in enumerate(d)),end='')" \
	"ftp://127.0.0.1/|ftpupd|$PASS|" >"$bin/Brig.BrG"
