namespace GarlaNix
{
    public class SqlConnectionSettings
    {
        #region Ctor
        private bool useRemoteDB;
        /// <summary>
        /// Defaults to 30, and a value of zero is replaced by 5 in ConnString.
        /// </summary>
        private int timeOut = 30;

        public SqlConnectionSettings(bool useRemoteDB)
        {
            this.useRemoteDB = useRemoteDB;
        }
        #endregion

        public string DB { get; set; }
        public string Server { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public bool UseRemotDB => useRemoteDB;
        public bool UseWindowsIntegratedSecurity { get; set; }
        public int TimeOut
        {
            get { return timeOut; }
            set
            {
                timeOut = value;
            }
        }

        /// <summary>
        /// There are four forms. Integrated security gives SSPI, for remote and local alike.
        /// With SQL login, remote adds credentials and encryption with certificate validation,
        /// while local enables integrated security unless Server contains LOCALDB. Password must not be
        /// null in the remote SQL-login form, and Server must not be null in the local one.
        /// </summary>
        public string ConnString => UseWindowsIntegratedSecurity ? 
            (this.useRemoteDB ? $"Server={Server}; Connection Timeout={(TimeOut == 0 ? 5 : TimeOut)}; Integrated Security=SSPI;" : $"Server={Server}; Connection Timeout={(TimeOut == 0 ? 5 : TimeOut)}; Integrated Security=SSPI;") 
            : (this.useRemoteDB ? $"Server={Server}; USER ID={User}; Password={((Password.Contains("00")) ? Password : Password)}; Connection Timeout={(TimeOut == 0 ? 5 : TimeOut)};Encrypt=true; TrustServerCertificate=false; Integrated Security = false;" : $"Server={Server}; Connection Timeout={(TimeOut == 0 ? 5 : TimeOut)}; Integrated Security = {(Server.ToUpper()?.Contains("LOCALDB") == true ? "false" : "true")};");

    }
}
