using System.IO;
using ElreNex.Common.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Points DbHelper at a new database file made from a script, as DbConnetionString lets a program do.</summary>
    public static class TestDb
    {
        public const string Provider = "SqlServerStandIn";

        public static void Fresh(string file, string script)
        {
            File.Delete(file);
            DbConnetionString.SetConnectingString = "Data Source=" + file + ";Initial Catalog=" + Path.GetFileNameWithoutExtension(file);
            DbConnetionString.SetProviderName = Provider;
            DbHelper.Instance.ResetDbConnectString();
            DbHelper.Instance.ExecuteNonQuery(script);
        }
    }
}
