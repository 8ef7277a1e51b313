/*
 * Holds the connection string and provider invariant name that DbHelper's Connection overloads use
 * to build their own connection instead of the default one. Name and Password are stored alongside
 * them but DbHelper never reads them. dbServer and dbDataBase parse the string the same way as
 * DbHelper's properties do.
 */
using System;

namespace ElreNex.Common.Data.Entity
{
    /// <summary>
    /// Any non-null instance passed to DbHelper's Ex methods, Save or RejectSave routes them to the
    /// second kept connection, NewDbConn.
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// 连接字符串
        /// </summary>
        public string ConnectionString
        {
            get { return _connectionstring; }
            set { _connectionstring = value; }
        }

        /// <summary>
        /// 驱动类型
        /// </summary>
        public string ProviderName
        {
            get { return _providerName; }
            set { _providerName = value; }
        }

        /// <summary>
        /// 用户名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// 获取当前连接的数据库服务器名称
        /// </summary>
        public string dbServer
        {
            get
            {
                string dbserver = "未知";
                if (!string.IsNullOrEmpty(this._connectionstring))
                {
                    string[] serconnstr = this._connectionstring.Split(';');
                    // Takes the value of the first ';' segment whatever its key, so
                    // "Server=srv;Database=db" gives "srv".
                    dbserver = serconnstr[0].Split('=')[1];
                }
                return dbserver;

            }

        }

        /// <summary>
        /// 获取当前连接的数据库名称
        /// </summary>
        public string dbDataBase
        {
            get
            {
                string dataBase = "未知";
                if (!string.IsNullOrEmpty(this._connectionstring))
                {
                    string[] serconnstr = this._connectionstring.Split(';');
                    // The database key must be the second segment; without one the name stays
                    // unknown.
                    if (serconnstr.Length > 1 && serconnstr[1].Contains("="))
                    {
                        dataBase = serconnstr[1].Split('=')[1];
                    }
                }
                return dataBase;
            }

        }

        /// <summary>
        /// Starts empty, so a new Connection reports "未知" for both names until ConnectionString is
        /// set.
        /// </summary>
        private string _connectionstring = string.Empty;

        private string _providerName = string.Empty;

        private string _name = string.Empty;

        private string _password = string.Empty;
    }
}
