#!/bin/sh
# Local Kerberos realm for the database settings window's Integrated Security=SSPI logins (Debian's krb5-kdc):
# realm PELLETRO.LOCAL on 127.0.0.1, a user principal pelletro and the service MSSQLSvc/localhost:1433,
# then kinit as that user. The TDS stand-in accepts the SSPI login it is sent.
set -e
PASS=${KDC_USER_PASSWORD:-Pelle#Tro1}
cat > /etc/krb5.conf <<CONF
[libdefaults]
	default_realm = PELLETRO.LOCAL
	dns_lookup_kdc = false
	dns_lookup_realm = false
	rdns = false
[realms]
	PELLETRO.LOCAL = {
		kdc = 127.0.0.1
		admin_server = 127.0.0.1
	}
[domain_realm]
	localhost = PELLETRO.LOCAL
CONF
if [ ! -f /var/lib/krb5kdc/principal ]; then
	kdb5_util create -s -r PELLETRO.LOCAL -P "$PASS" >/dev/null
	kadmin.local -q "addprinc -pw $PASS pelletro" >/dev/null
	kadmin.local -q "addprinc -randkey MSSQLSvc/localhost:1433" >/dev/null
fi
pgrep -x krb5kdc >/dev/null || krb5kdc
for i in 1 2 3 4 5 6 7 8 9 10; do
	echo "$PASS" | kinit pelletro >/dev/null 2>&1 && break
	sleep 1
done
klist | head -3
