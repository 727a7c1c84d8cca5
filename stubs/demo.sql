-- Stand-in for the Oracle database: demo rows for the stations, the clients and the collateral
-- allocation requests. Rows dated sysdate are today's whenever the file is loaded.
insert into stnmast (stn_code, stn_name, memberid) values ('N', 'NSE', '90001');
insert into stnmast (stn_code, stn_name, memberid) values ('B', 'BSE', '3001');
insert into stnmast (stn_code, stn_name, memberid) values ('M', 'MCX', '56001');

insert into partymst (par_code, par_name, shortnm, branchind, subbranchind, groupclient, emailno, mobileno, gstregno)
  values ('C001', 'Anand Mehta', 'ANAND', 'HO', 'HO1', 'G1', 'anand@example.com', '9800000001', null);
insert into partymst (par_code, par_name, shortnm, branchind, subbranchind, groupclient, emailno, mobileno, gstregno)
  values ('C002', 'Bina Shah', 'BINA', 'HO', 'HO1', 'G1', 'bina@example.com', '9800000002', null);
insert into partymst (par_code, par_name, shortnm, branchind, subbranchind, groupclient, emailno, mobileno, gstregno)
  values ('C003', 'Chetan Iyer', 'CHETAN', 'HO', 'HO2', 'G2', 'chetan@example.com', '9800000003', null);
insert into partymst (par_code, par_name, shortnm, branchind, subbranchind, groupclient, emailno, mobileno, gstregno)
  values ('C004', 'Deepa Nair', 'DEEPA', 'HO', 'HO2', 'G2', 'deepa@example.com', '9800000004', null);

-- Today's open requests, one set per allocation API (export: curDate,segment,cmCode,tmCode,cpCode,
-- cliCode,accType,amt,filler1..5,filler6/trfToSeg,action).
-- NSE (NCL): an upload and a release; the release's amount counts only for segfrom NEW, so it goes as 0.
insert into ccfundupload (clientcd, funddate, segfrom, segto, ucccode, clgcorp, cmcode, amount, deposit, fundtype, export)
  values ('C001', sysdate, 'NEW', 'CM', 'C001', 'NCL', 'M50001', 1000.5, 1000.5, 'C', to_char(sysdate, 'dd-Mon-yyyy') || ',CM,M50001,90001,,C001,C,1000.50,,,,,,,U');
insert into ccfundupload (clientcd, funddate, segfrom, segto, ucccode, clgcorp, cmcode, amount, deposit, fundtype, export)
  values ('C002', sysdate, 'OLD', 'CM', 'C002', 'NCL', 'M50001', 250, 0, 'C', to_char(sysdate, 'dd-Mon-yyyy') || ',CM,M50001,90001,,C002,C,250.00,,,,,,,D');
-- GLOBE (clearing member M50302 at NCL).
insert into ccfundupload (clientcd, funddate, segfrom, segto, ucccode, clgcorp, cmcode, amount, deposit, fundtype, export)
  values ('C003', sysdate, 'NEW', 'CM', 'C003', 'NCL', 'M50302', 500, 500, 'C', to_char(sysdate, 'dd-Mon-yyyy') || ',CM,M50302,90001,,C003,C,500.00,,,,,,,U');
-- ICCL: the amount is 0 for a fund type D.
insert into ccfundupload (clientcd, funddate, segfrom, segto, ucccode, clgcorp, cmcode, amount, deposit, fundtype, export)
  values ('C004', sysdate, 'NEW', 'CM', 'C004', 'ICCL', '3001', 750.25, 750.25, 'C', to_char(sysdate, 'dd-Mon-yyyy') || ',CM,3001,3001,,C004,C,750.25,,,,,,FO,A');
-- ORBIS (segments FO and CD).
insert into ccfundupload (clientcd, funddate, segfrom, segto, ucccode, clgcorp, cmcode, amount, deposit, fundtype, export)
  values ('C001', sysdate, 'NEW', 'FO', 'C001', 'MCCL', '56001', 300, 300, 'C', to_char(sysdate, 'dd-Mon-yyyy') || ',FO,56001,56001,,C001,C,300.00,,,,,,,A');

-- Not picked up: an open request of an earlier day, and one of today already processed.
insert into ccfundupload (clientcd, funddate, segfrom, segto, ucccode, clgcorp, cmcode, amount, deposit, fundtype, export)
  values ('C003', to_date('02/01/2025 11:30:00', 'dd/MM/yyyy hh24:mi:ss'), 'NEW', 'CM', 'C003', 'NCL', 'M50001', 400, 400, 'C', '02-Jan-2025,CM,M50001,90001,,C003,C,400.00,,,,,,,U');
insert into ccfundupload (clientcd, funddate, segfrom, segto, ucccode, clgcorp, cmcode, amount, deposit, fundtype, export, expstatus, ackno)
  values ('C004', sysdate, 'NEW', 'CM', 'C004', 'NCL', 'M50001', 600, 600, 'C', to_char(sysdate, 'dd-Mon-yyyy') || ',CM,M50001,90001,,C004,C,600.00,,,,,,,U', 'Process successfully', '900012612130001');
