-- Stand-in for the product's API server: the schema and the seed rows, run on an empty database.
create table param_type (Id integer primary key, Code text not null, Name text not null);
create table basic_param (Id integer primary key, ParamTypeId integer not null, Code text not null default '',
  Name text not null default '', IsActive integer not null default 1,
  PrimaryInfo text not null default '{}', RefIdInfo text not null default '{}');
create table setup_param (Id integer primary key, ParamTypeId integer not null, Code text not null default '',
  Name text not null default '', IsActive integer not null default 1,
  PrimaryInfo text not null default '{}', RefIdInfo text not null default '{}');
create table item_param (Id integer primary key, ParamTypeId integer not null, Code text not null default '',
  Name text not null default '', IsActive integer not null default 1,
  PrimaryInfo text not null default '{}', RefIdInfo text not null default '{}');
create table person_param (Id integer primary key, ParamTypeId integer not null, Code text not null default '',
  Name text not null default '', IsActive integer not null default 1,
  PrimaryInfo text not null default '{}', RefIdInfo text not null default '{}', UserId integer, FarmId integer);
create table transaction_param (Id integer primary key, ParamTypeId integer not null, Code text not null default '',
  Name text not null default '', IsActive integer not null default 1,
  PrimaryInfo text not null default '{}', RefIdInfo text not null default '{}',
  TransactionDate text not null default (strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime')),
  StatusId integer not null default 0, ParamId integer not null default 0);
create table app_user (Id integer primary key, UserName text not null unique collate nocase,
  PasswordHash text not null, OtherInfo text not null default '{}');
create table token (Token text primary key, UserId integer not null);
create table otp (Id integer primary key, PhoneNo text not null, Otp text not null, Verified integer not null default 0);

insert into param_type (Id, Code, Name) values
  (1, 'COUNTRY', 'Countries'), (2, 'STATE', 'States'), (3, 'CITY', 'Cities'), (4, 'STATION', 'Stations'),
  (5, 'DESIGNATION', 'Designations'), (6, 'DEPARTMENT', 'Departments'), (7, 'CHECKPOINT', 'Signals'),
  (8, 'SIGNBOARD', 'Signboard Icons'), (9, 'SIGNBOARDTYPE', 'Signboard Types'), (10, 'MAST', 'OHE Masts'),
  (11, 'ROUTE', 'Routes'), (12, 'SPEEDALERT', 'Speed Alerts'), (13, 'CUSTOMER', 'Customers'),
  (14, 'EMPLOYEE', 'Employees'), (15, 'ROLE', 'Roles'), (16, 'MENU', 'Menu'), (17, 'FARM', 'Farms'),
  (18, 'LOGVERIFICATION', 'Transaction Logs');

insert into basic_param (Id, ParamTypeId, Code, Name, PrimaryInfo) values
  (1, 15, 'SA', 'Super Admin', '{"MenuList":["DASHBOARD","SETUP","STATION","ROUTE","MAST","CHECKPOINT","SIGNBOARD","SPEEDALERT","CUSTOMER","EMPLOYEE","ROLE","DESIGNATION","DEPARTMENT","COUNTRY","STATE","CITY","TRANSACTION","REPORT","SETTING"]}'),
  (2, 15, 'AD', 'Admin', '{"MenuList":["DASHBOARD","SETUP","STATION","ROUTE","MAST","CHECKPOINT","SIGNBOARD","SPEEDALERT","CUSTOMER","EMPLOYEE","ROLE","DESIGNATION","DEPARTMENT","COUNTRY","STATE","CITY","TRANSACTION","REPORT","SETTING"]}'),
  (3, 16, 'MENU', 'Menu', '{"Menu":{"Id":0,"Code":"","Text":"Menu","Children":[
    {"Id":1,"Code":"DASHBOARD","Text":"Dashboard","Children":[]},
    {"Id":2,"Code":"SETUP","Text":"Setup","Children":[
      {"Id":3,"Code":"STATION","Text":"Stations","Children":[]},
      {"Id":4,"Code":"ROUTE","Text":"Routes","Children":[]},
      {"Id":5,"Code":"MAST","Text":"OHE Masts","Children":[]},
      {"Id":6,"Code":"CHECKPOINT","Text":"Signals","Children":[]},
      {"Id":7,"Code":"SIGNBOARD","Text":"Signboard Icons","Children":[]},
      {"Id":8,"Code":"SPEEDALERT","Text":"Speed Alerts","Children":[]},
      {"Id":9,"Code":"CUSTOMER","Text":"Customers","Children":[]},
      {"Id":10,"Code":"EMPLOYEE","Text":"Employees","Children":[]},
      {"Id":11,"Code":"ROLE","Text":"Roles","Children":[]},
      {"Id":12,"Code":"DESIGNATION","Text":"Designations","Children":[]},
      {"Id":13,"Code":"DEPARTMENT","Text":"Departments","Children":[]},
      {"Id":14,"Code":"COUNTRY","Text":"Countries","Children":[]},
      {"Id":15,"Code":"STATE","Text":"States","Children":[]},
      {"Id":16,"Code":"CITY","Text":"Cities","Children":[]}]},
    {"Id":17,"Code":"TRANSACTION","Text":"Transactions","Children":[]},
    {"Id":18,"Code":"REPORT","Text":"Reports","Children":[]},
    {"Id":19,"Code":"SETTING","Text":"Settings","Children":[]}]}}'),
  (4, 9, 'WRN', 'Warning', '{}'), (5, 9, 'CAU', 'Caution', '{}'), (6, 9, 'SPL', 'Speed Limit', '{}');

-- The administrator: user admin, password Admin@123 (PBKDF2-SHA256, 100000 rounds, salt:hash in base64).
insert into app_user (Id, UserName, PasswordHash, OtherInfo) values
  (1, 'admin', 'sRreFkX7s/7cGJDQzQmJdA==:PsIp8VSftWSA3xOYYAS9Fcra/gUHt8AczjNBEUlLA58=', '{"RoleIds":[1]}');
