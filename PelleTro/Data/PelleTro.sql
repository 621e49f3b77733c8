-- 绿柳青青无纸化办公室 数据库结构 (T-SQL)
-- 管理用户: admin, 密码 admin
create table UserLib (uid nchar(50) primary key, uname nvarchar(50), upass nvarchar(50), uusbkey nvarchar(100), utype int, linestate nchar(10), lastlogin datetime);
create table UserTablesLib (tid nvarchar(100), tname nvarchar(100), uid nchar(50));
create table TableUsersLib (ulid nvarchar(100) primary key, tid nvarchar(100), tname nvarchar(100), uid nchar(50), tuid nchar(50), tuname nvarchar(50));
create table DirsLib (did nvarchar(100) primary key, dname nvarchar(100), bootid nvarchar(100), bootname nvarchar(100), uid nchar(50), state nvarchar(50));
create table FilesLib (fid nvarchar(200) primary key, fname nvarchar(200), flong bigint, ftype nvarchar(50), fdatetime datetime, fowerid nchar(50), fstate nvarchar(50), ftext ntext, fpublic bit, fupdate bit, frpback bit, fsaveas bit, fdemo ntext, fpisum int, freadsum int, fdang bit);
create table DirFilesLib (lid nvarchar(100) primary key, did nvarchar(100), fid nvarchar(200), uid nchar(50), state bit, fdatetime datetime);
create table FilePisLib (pid nvarchar(100) primary key, fid nvarchar(200), ptype nvarchar(50), fname nvarchar(200), pdatetime datetime, puid nchar(50), partenuid nchar(50), nextuid nchar(50), pinum int, pdata ntext, pend nvarchar(50), pfback bit, pipic nvarchar(200), pfMd5 nvarchar(50), pUsbKey nvarchar(100), pMd5 nvarchar(50));
create table PicLib (pid nvarchar(100) primary key, picture image, pdatetime datetime);
create table EmailLib (eid nvarchar(100) primary key, edate datetime, etitle nvarchar(200), esender nchar(50), estate nvarchar(20), egeter ntext, efjnum int, efjnamelist ntext, etype nvarchar(50), edeng nvarchar(50), epw nvarchar(50), epassword nvarchar(50), edemo ntext, efile nvarchar(200), getnum int);
create table EmailTEMPLib (elid nvarchar(100) primary key, eid nvarchar(100), uid nchar(50), edate datetime);
create table EmailSENDLib (elid nvarchar(100) primary key, eid nvarchar(100), uid nchar(50), edate datetime);
create table EmailNOREADLib (elid nvarchar(100) primary key, eid nvarchar(100), uid nchar(50), edate datetime);
create table EmailREADLib (elid nvarchar(100) primary key, eid nvarchar(100), uid nchar(50), edate datetime);
create table EmailDELLib (elid nvarchar(100) primary key, eid nvarchar(100), uid nchar(50), edate datetime);
create table GongGaoLib (gid nvarchar(100) primary key, gtitle nvarchar(200), gtext ntext, gdate datetime);
create table GongGaoNoReadLib (gid nvarchar(100), uid nchar(50));
create table GongGaoReadLib (gid nvarchar(100), uid nchar(50), gdate datetime);
insert into UserLib (uid,uname,upass,uusbkey,utype,linestate,lastlogin) values ('admin','管理员','admin','Uadmin',2,'OFF',getdate());
insert into TableUsersLib (ulid,tid,tname,uid,tuid,tuname) values ('sysadmin','systable','无纸办公室','sys','admin','管理员');
