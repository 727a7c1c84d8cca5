-- Stand-in for the Oracle database: demo rows for the Export for GST screen (frmGstExport),
-- November 2026. The broker is registered in Maharashtra (27) and Gujarat (24); Karnataka (29)
-- is a client state without a registration of the broker.
--   SALE: GI2611001 intra-state (CGST+SGST) and GC2611001 (currency, CDCLIENT_INVOICE) for G001,
--         GI2611002 inter-state (IGST, segment F&O) for G002, GI2611003 for G003 who has no GST
--         registration (listed under the branch state's name, dated the month's last day).
--   PURCHASE: PI-101 from GV01 with gstflag CS, bill B202 from GV02 with gstflag IG.
insert into gstnmaster (gststatecode, gststatename, gstnregno, apptype) values ('27', 'Maharashtra', '27AAACG1234F1Z5', 'CAP');
insert into gstnmaster (gststatecode, gststatename, gstnregno, apptype) values ('24', 'Gujarat', '24AAACG1234F1Z9', 'CAP');
insert into gstnmaster (gststatecode, gststatename, gstnregno, apptype) values ('29', 'Karnataka', null, 'CAP');

insert into branchmst (code) values ('HO');

insert into partymst (par_code, par_name, gstregno, branchind) values ('G001', 'Gauri Traders Pvt Ltd', '27AABCG5678K1Z2', 'HO');
insert into partymst (par_code, par_name, gstregno, branchind) values ('G002', 'Girnar Exports LLP', '24AAFFG4321M1Z7', 'HO');
insert into partymst (par_code, par_name, gstregno, branchind) values ('G003', 'Gopal Rao', null, 'HO');
insert into partymst (par_code, par_name, gstregno, branchind) values ('GV01', 'Gateway Data Services', '27AADCG1111P1Z3', null);
insert into partymst (par_code, par_name, gstregno, branchind) values ('GV02', 'Garuda Networks', '29AAECG2222Q1Z8', 'HO');

insert into client_invoice (gstregno, clientcode, clientstatecode, branchstatecode, segment, webtel_invno, wdate, trxtype, cgst_per, sgst_per, ugst_per, igst_per, taxable_value, item_gst, igst_amt, cgst_amt, sgst_amt, ugst_amt)
  values ('27AABCG5678K1Z2', 'G001', '27', '27', 'CAP', 'GI2611001', to_date('16/11/2026', 'dd/MM/yyyy'), 'B2B', 9, 9, 0, 0, 1000, 180, 0, 90, 90, 0);
insert into client_invoice (gstregno, clientcode, clientstatecode, branchstatecode, segment, webtel_invno, wdate, trxtype, cgst_per, sgst_per, ugst_per, igst_per, taxable_value, item_gst, igst_amt, cgst_amt, sgst_amt, ugst_amt)
  values ('24AAFFG4321M1Z7', 'G002', '24', '27', 'F&O', 'GI2611002', to_date('20/11/2026', 'dd/MM/yyyy'), 'B2B', 0, 0, 0, 18, 2000, 360, 360, 0, 0, 0);
insert into client_invoice (gstregno, clientcode, clientstatecode, branchstatecode, segment, webtel_invno, wdate, trxtype, cgst_per, sgst_per, ugst_per, igst_per, taxable_value, item_gst, igst_amt, cgst_amt, sgst_amt, ugst_amt)
  values (null, 'G003', '29', '27', 'CAP', 'GI2611003', to_date('24/11/2026', 'dd/MM/yyyy'), 'B2C', 0, 0, 0, 18, 300, 54, 54, 0, 0, 0);
insert into cdclient_invoice (gstregno, clientcode, clientstatecode, branchstatecode, segment, webtel_invno, wdate, trxtype, cgst_per, sgst_per, ugst_per, igst_per, taxable_value, item_gst, igst_amt, cgst_amt, sgst_amt, ugst_amt)
  values ('27AABCG5678K1Z2', 'G001', '27', '27', 'CAP', 'GC2611001', to_date('27/11/2026', 'dd/MM/yyyy'), 'B2B', 9, 9, 0, 0, 500, 90, 0, 45, 45, 0);

insert into partytrn (party_cd, wdate, billno, invoiceno, invoicedate, totalgstvalue, totalgst, gstper, gstflag, clientstatecode, branchstatecode, itaxno, credit_invoice_tag, gst_exempt)
  values ('GV01', to_date('10/11/2026', 'dd/MM/yyyy'), 'B101', 'PI-101', to_date('09/11/2026', 'dd/MM/yyyy'), -1000, -180, 18, 'CS', '27', '27', null, null, 'N');
insert into partytrn (party_cd, wdate, billno, invoiceno, invoicedate, totalgstvalue, totalgst, gstper, gstflag, clientstatecode, branchstatecode, itaxno, credit_invoice_tag, gst_exempt)
  values ('GV02', to_date('18/11/2026', 'dd/MM/yyyy'), 'B202', null, null, -500, -90, 18, 'IG', '29', '27', null, null, 'N');
