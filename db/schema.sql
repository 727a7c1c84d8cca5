-- The back-office tables the Reports jobs read (Oracle DDL). WEEKLYPARA is not here: the Upload
-- Data screen creates and seeds it from STNMAST on its first run.

-- Clients and other parties (client look-up, GST export).
create table partymst (
  par_code varchar2(20) not null,
  par_name varchar2(100),
  shortnm varchar2(30),
  branchind varchar2(10),
  subbranchind varchar2(10),
  groupclient varchar2(20),
  emailno varchar2(100),
  mobileno varchar2(20),
  gstregno varchar2(15)
);

-- Stations (exchanges) with the broker's member id at each.
create table stnmast (
  stn_code varchar2(1) not null,
  stn_name varchar2(50),
  memberid varchar2(10)
);

-- Collateral allocation requests. export holds the first 15 fields of an allocation line
-- (curDate,segment,cmCode,tmCode,cpCode,cliCode,accType,amt,filler1..filler5,filler6 or
-- trfToSeg,action); the allocation screen appends the amount and the rowid. expstatus and ackno
-- are set as the request goes through ('Under Process', 'Process successfully').
create table ccfundupload (
  clientcd varchar2(20) not null,
  funddate date,
  segfrom varchar2(10),
  segto varchar2(10),
  ucccode varchar2(20),
  clgcorp varchar2(10),
  cmcode varchar2(10),
  amount number(15,2),
  deposit number(15,2),
  fundtype varchar2(1),
  export varchar2(500),
  expstatus varchar2(30),
  ackno varchar2(50),
  batchno number(10)
);

-- GST: sale invoices of the capital-market segments and of currency derivatives.
create table client_invoice (
  gstregno varchar2(15),
  clientcode varchar2(20),
  clientstatecode varchar2(2),
  branchstatecode varchar2(2),
  segment varchar2(10),
  webtel_invno varchar2(30),
  wdate date,
  trxtype varchar2(10),
  cgst_per number(5,2),
  sgst_per number(5,2),
  ugst_per number(5,2),
  igst_per number(5,2),
  taxable_value number(15,2),
  item_gst number(15,2),
  igst_amt number(15,2),
  cgst_amt number(15,2),
  sgst_amt number(15,2),
  ugst_amt number(15,2)
);

create table cdclient_invoice (
  gstregno varchar2(15),
  clientcode varchar2(20),
  clientstatecode varchar2(2),
  branchstatecode varchar2(2),
  segment varchar2(10),
  webtel_invno varchar2(30),
  wdate date,
  trxtype varchar2(10),
  cgst_per number(5,2),
  sgst_per number(5,2),
  ugst_per number(5,2),
  igst_per number(5,2),
  taxable_value number(15,2),
  item_gst number(15,2),
  igst_amt number(15,2),
  cgst_amt number(15,2),
  sgst_amt number(15,2),
  ugst_amt number(15,2)
);

-- GST: the broker's registration per state and application type.
create table gstnmaster (
  gststatecode varchar2(2),
  gststatename varchar2(50),
  gstnregno varchar2(15),
  apptype varchar2(10)
);

-- GST: purchase bills (party transactions carrying GST).
create table partytrn (
  party_cd varchar2(20),
  wdate date,
  billno varchar2(30),
  invoiceno varchar2(30),
  invoicedate date,
  totalgstvalue number(15,2),
  totalgst number(15,2),
  gstper number(5,2),
  gstflag varchar2(2),
  clientstatecode varchar2(2),
  branchstatecode varchar2(2),
  itaxno varchar2(20),
  credit_invoice_tag varchar2(1),
  gst_exempt varchar2(1)
);

create table branchmst (
  code varchar2(10) not null,
  name varchar2(50)
);
