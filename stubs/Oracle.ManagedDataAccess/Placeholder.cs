namespace Oracle.ManagedDataAccess.Client { }
