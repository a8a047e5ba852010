/*
 * Names three database targets with fixed numeric values: an OLAP write database, an OLAP read
 * database and the production database.
 */
using Oracle.ManagedDataAccess.Client;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace HOAutoUpdate2.Oracle
{
    public enum DBTarget
    {
        OLAPWriteDB = 0,
        OLAPReadDB = 1,
        ProductionDB = 2
    }
}
