/*
 * Wraps one SQL Server connection and a set of prebuilt commands, mostly stored procedures, that
 * store and read per-user data: user ids, message hashes, token learning and queries, counters and
 * key/value properties. OpenDB builds a connection string from a cloned ConnectionInfo, opens it
 * and moves onto renraViaDB when that database exists, while restore and createNewRenraViaDatabase
 * set that database up from a backup or a script. Most data methods lock on sqlConnection, fill
 * the parameters of their own reused SqlCommand and execute it, so the lock keeps callers from
 * interleaving parameter values. XMLQuery hands back an open reader kept in _reader, which
 * AllTokens checks before it uses the connection.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms ;
using System.ComponentModel;
using System.Data.SqlClient;
using _veltavo.org.util ;
using _veltavo.org.forms;
using _veltavo.org.Database.SQL;
namespace renraVia.org.JMController.database {
 /// <summary>
 /// Summary description for SQLManager.
 /// </summary>
 public class SQLManager : System.Windows.Forms.Control {
    /// <summary>
    /// Every command built in InitializeComponent is bound to this connection, and the data methods
    /// use it as their lock object; OpenDB replaces its connection string before opening it.
    /// </summary>
    protected internal SqlConnection sqlConnection;
    private SqlDataAdapter sqlDataAdapter1;
    protected internal SqlCommand sqlNewUser ;
    protected internal SqlCommand sqlUpdateCounter ;
    protected internal SqlCommand sqlGetCounters ;
    private SqlCommand sqlSelectCommand1;
    protected internal SqlCommand sqlGetTonkensCount ;
    protected internal SqlCommand sqlDeleteUserData ;
    private SqlCommand sqlXMLQuery ;
    private SqlCommand sqlXMLLearn ;
    private SqlCommand sqlIsMessageRegistred;
    private SqlCommand sqlRegisterMessageHash ;
    private SqlCommand sqlUnRegisterMessageHash ;
    private SqlCommand sqlLookUpInfo ;
    private SqlCommand sqlProperties ;
    /// <summary>
    /// Static, so one instance is shared by all SQLManager objects; OpenDB uses it to decrypt the
    /// stored pwd entry.
    /// </summary>
    protected internal static Cypher TheCypher = new Cypher("CYPHER_KEY_PLACEHOLDER") ;    
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Holds the last reader returned by XMLQuery; AllTokens returns -2 while it is still open.
    /// </summary>
    private SqlDataReader _reader = null  ;
    /// <summary>
    /// All commands are built and bound to sqlConnection here, but the connection is not opened
    /// until OpenDB runs.
    /// </summary>
    public SQLManager()   {
     //
     // Required for Windows Form Designer support
     //
     InitializeComponent();
    }
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing ) {
     if( disposing )
     {
      if (components != null) {
       components.Dispose();
      }
     }
     base.Dispose( disposing );
    }
    #region Code généré par le Concepteur de composants
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
     this.sqlConnection = new SqlConnection();
     this.sqlDataAdapter1 = new SqlDataAdapter();
     this.sqlSelectCommand1 = new SqlCommand();
     this.sqlNewUser = new SqlCommand();
     this.sqlUpdateCounter = new SqlCommand();
     this.sqlGetCounters = new SqlCommand();
     this.sqlDeleteUserData = new SqlCommand();
     this.sqlGetTonkensCount = new SqlCommand();
     this.sqlXMLQuery = new SqlCommand();
     this.sqlXMLLearn = new SqlCommand();
     this.sqlIsMessageRegistred = new SqlCommand();
     this.sqlRegisterMessageHash = new SqlCommand();
     this.sqlUnRegisterMessageHash = new SqlCommand();
     this.sqlLookUpInfo = new SqlCommand();
     this.sqlProperties = new SqlCommand();
     // 
     // sqlConnection
     // 
     this.sqlConnection.ConnectionString = "workstation id=dbhost.example;packet size=4096;integrated security=SSPI;data source=d" +
      "bhost.example;persist security info=False;initial catalog=renraViaDB";
     this.sqlConnection.StateChange += new System.Data.StateChangeEventHandler(this.sqlConnection_StateChange);
     // 
     // sqlDataAdapter1
     // 
     this.sqlDataAdapter1.SelectCommand = this.sqlSelectCommand1;
     // 
     // sqlSelectCommand1
     // 
     this.sqlSelectCommand1.CommandText = "[NewSelectCommand]";
     this.sqlSelectCommand1.CommandType = System.Data.CommandType.StoredProcedure;
     this.sqlSelectCommand1.Connection = this.sqlConnection;
     this.sqlSelectCommand1.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
     // 
     // sqlNewUser
     // 
     this.sqlNewUser.CommandText = "[NewUserID]";
     this.sqlNewUser.CommandType = System.Data.CommandType.StoredProcedure;
     this.sqlNewUser.Connection = this.sqlConnection;
     this.sqlNewUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
     this.sqlNewUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@username", System.Data.SqlDbType.VarChar, 160));
     this.sqlNewUser.Parameters.Add(new System.Data.SqlClient.SqlParameter("@ret", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
     this.sqlNewUser.UpdatedRowSource = System.Data.UpdateRowSource.OutputParameters;
     // 
     // sqlUpdateCounter
     // 
     this.sqlUpdateCounter.CommandText = "dbo.[UpdateCounter]";
     this.sqlUpdateCounter.CommandType = System.Data.CommandType.StoredProcedure;
     this.sqlUpdateCounter.Connection = this.sqlConnection;
     this.sqlUpdateCounter.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
     this.sqlUpdateCounter.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4));
     this.sqlUpdateCounter.Parameters.Add(new System.Data.SqlClient.SqlParameter("@value", System.Data.SqlDbType.Int, 4));
     this.sqlUpdateCounter.Parameters.Add(new System.Data.SqlClient.SqlParameter("@type", System.Data.SqlDbType.VarChar, 2));
     this.sqlUpdateCounter.UpdatedRowSource = System.Data.UpdateRowSource.OutputParameters;
     // 
     // sqlGetCounters
     // 
     this.sqlGetCounters.CommandText = "[GetCounter]";
     this.sqlGetCounters.CommandType = System.Data.CommandType.StoredProcedure;
     this.sqlGetCounters.Connection = this.sqlConnection;
     this.sqlGetCounters.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
     this.sqlGetCounters.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4));
     // 
     // sqlDeleteUserData
     // 
     this.sqlDeleteUserData.CommandText = "dbo.[DeleteUserData]";
     this.sqlDeleteUserData.CommandType = System.Data.CommandType.StoredProcedure;
     this.sqlDeleteUserData.Connection = this.sqlConnection;
     this.sqlDeleteUserData.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
     this.sqlDeleteUserData.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4));
     this.sqlDeleteUserData.UpdatedRowSource = System.Data.UpdateRowSource.OutputParameters;
     // 
     // sqlGetTonkensCount
     // 
     this.sqlGetTonkensCount.CommandText = "dbo.[GetTokenCount]";
     this.sqlGetTonkensCount.CommandType = System.Data.CommandType.StoredProcedure;
     this.sqlGetTonkensCount.Connection = this.sqlConnection;
     this.sqlGetTonkensCount.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
     this.sqlGetTonkensCount.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4));
     this.sqlGetTonkensCount.Parameters.Add(new System.Data.SqlClient.SqlParameter("@res", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.Output, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
     this.sqlGetTonkensCount.UpdatedRowSource = System.Data.UpdateRowSource.OutputParameters;
     // 
     // sqlXMLQuery
     // 
     this.sqlXMLQuery.CommandText = "dbo.[XMLQuery]";
     this.sqlXMLQuery.CommandType = System.Data.CommandType.StoredProcedure;
     this.sqlXMLQuery.Connection = this.sqlConnection;
     this.sqlXMLQuery.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
     this.sqlXMLQuery.Parameters.Add(new System.Data.SqlClient.SqlParameter("@data", System.Data.SqlDbType.Text, 2147483647));
     this.sqlXMLQuery.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4));
     // 
     // sqlXMLLearn
     // 
     this.sqlXMLLearn.CommandText = "dbo.[XMLLearn]";
     this.sqlXMLLearn.CommandType = System.Data.CommandType.StoredProcedure;
     this.sqlXMLLearn.Connection = this.sqlConnection;
     this.sqlXMLLearn.Parameters.Add(new System.Data.SqlClient.SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.Int, 4, System.Data.ParameterDirection.ReturnValue, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Current, null));
     this.sqlXMLLearn.Parameters.Add(new System.Data.SqlClient.SqlParameter("@data", System.Data.SqlDbType.Text, 2147483647));
     this.sqlXMLLearn.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4));
     this.sqlXMLLearn.Parameters.Add(new System.Data.SqlClient.SqlParameter("@value", System.Data.SqlDbType.Int, 4));
     this.sqlXMLLearn.Parameters.Add(new System.Data.SqlClient.SqlParameter("@mood", System.Data.SqlDbType.VarChar, 1));
     // 
     // sqlIsMessageRegistred
     // 
     this.sqlIsMessageRegistred.CommandText = "select Type from MessageControl where HashID=@HashID and userID = @userID";
     this.sqlIsMessageRegistred.Connection = this.sqlConnection;
     this.sqlIsMessageRegistred.Parameters.Add(new System.Data.SqlClient.SqlParameter("@HashID", System.Data.SqlDbType.Char, 32));
     this.sqlIsMessageRegistred.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int));
     this.sqlIsMessageRegistred.UpdatedRowSource = System.Data.UpdateRowSource.FirstReturnedRecord;
     // 
     // sqlRegisterMessageHash
     // 
     this.sqlRegisterMessageHash.CommandText = @"insert into MessageControl  (HashID,userID,Type,TokenLevel,TokenizerData) Values (@HashID,@userID,@Type,@TokenLevel,@TokenizerData);";
     this.sqlRegisterMessageHash.Connection = this.sqlConnection;
     this.sqlRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@HashID", System.Data.SqlDbType.Char, 32));
     this.sqlRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@Type", System.Data.SqlDbType.Int));
     this.sqlRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int));
     this.sqlRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@TokenLevel", System.Data.SqlDbType.SmallInt));
     this.sqlRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@TokenizerData", System.Data.SqlDbType.Int));
     this.sqlRegisterMessageHash.UpdatedRowSource = System.Data.UpdateRowSource.OutputParameters;
     // 
     // sqlUnRegisterMessageHash
     // 
     this.sqlUnRegisterMessageHash.CommandText = "delete MessageControl where HashID=@HashID and userID=@userID;";
     this.sqlUnRegisterMessageHash.Connection = this.sqlConnection;
     this.sqlUnRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@HashID", System.Data.SqlDbType.Variant, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Original, null));
     this.sqlUnRegisterMessageHash.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "", System.Data.DataRowVersion.Original, null));
     this.sqlUnRegisterMessageHash.UpdatedRowSource = System.Data.UpdateRowSource.OutputParameters;
     // 
     // sqlLookUpInfo
     // 
     this.sqlLookUpInfo.CommandText = "SELECT value FROM Info WHERE ([key] = @key) AND (userID = @userID)";
     this.sqlLookUpInfo.Connection = this.sqlConnection;
     this.sqlLookUpInfo.Parameters.Add(new System.Data.SqlClient.SqlParameter("@key", System.Data.SqlDbType.VarChar, 54, "key"));
     this.sqlLookUpInfo.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int, 4, "userID"));
     // 
     // sqlProperties
     // 
     this.sqlProperties.CommandText = "select value from Info where [key]=@key and [value]=@value";
     this.sqlProperties.Connection = this.sqlConnection;
     this.sqlProperties.Parameters.Add(new System.Data.SqlClient.SqlParameter("@key", System.Data.SqlDbType.VarChar, 54, "key"));
     this.sqlProperties.Parameters.Add(new System.Data.SqlClient.SqlParameter("@value", System.Data.SqlDbType.VarChar, 255));
     this.sqlProperties.Parameters.Add(new System.Data.SqlClient.SqlParameter("@userID", System.Data.SqlDbType.Int));
     // 
     // SQLManager
     // 
     this.Enabled = false;
     this.Size = new System.Drawing.Size(292, 266);
     this.Text = "SQLManager";
    }
    #endregion

    /// <summary>
    /// Returns OK when connected and renraViaDB exists, and NotExists when connected but that
    /// catalog is missing; connection failures are logged and rethrown.
    /// </summary>
    public JCConnectionState OpenDB(ConnectionInfo DBInfos) {
     // Settings are read from the clone rather than from DBInfos itself.
     ConnectionInfo li = DBInfos.Clone ();
     string  uid    = null ;
     string  pwd    = null ;
     string        instance = null;
     bool        NTAthentication = true;
     uid = li["uid"];
     try {
      // A pwd entry that fails to decrypt becomes an empty password instead of aborting the
      // connect.
      if (li["pwd"]!=null) pwd = TheCypher.SimpleDecrypt (li["pwd"]) ; 
     } catch { pwd = ""; 
     }
     instance = li.Instance ;
     // Windows authentication is the default; Boolean.Parse throws on text other than true or
     // false, before the busy display is shown.
     if (li["WinNTAuthentication"]!=null) NTAthentication = Boolean.Parse(li["WinNTAuthentication"]);
     BuisyForm.DisplayBuisy("Connecting to " +instance);
     // Closing first lets OpenDB be called again to point the same connection object at another
     // server.
     if (sqlConnection.State == ConnectionState.Open) sqlConnection.Close();
     try {
      Cursor = Cursors.WaitCursor ;
      SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder();
      csb.WorkstationID = Environment.MachineName; csb.PacketSize = 8192; csb.DataSource = instance; csb.PersistSecurityInfo = false;
      // Integrated security is also chosen when no uid is given, and the decrypted password is
      // then not used.
      if (NTAthentication||uid==null) csb.IntegratedSecurity = true;
      else { csb.Password = pwd; csb.UserID = uid; }
      sqlConnection.ConnectionString = csb.ConnectionString;
      sqlConnection.Open();
     } catch( Exception eee) {
      BuisyForm.CloseDisplay();
      Logger.log ("SQLManager.OpenDB Error:\ndata source="+instance+"\n",eee) ;
      throw eee;
     } finally {
      BuisyForm.CloseDisplay();
      Cursor = Cursors.Default ;
     }
     // The catalog is only switched to renraViaDB when it exists; on NotExists the connection
     // stays on the login's default database, so callers must create or restore before using the
     // per-user commands.
     SqlCommand scom = new SqlCommand("select count(*) from master.dbo.sysdatabases where name='renraViaDB';", sqlConnection);
     // count(*) comes back as an int, so the cast holds: for example 1 when the database is
     // listed, 0 when it is not.
     int ires = (int)scom.ExecuteScalar();
     if(ires>0) {
      sqlConnection.ChangeDatabase("renraViaDB");
      return JCConnectionState.OK;
     } else {
      return JCConnectionState.NotExists;
     }
    }

    /// <summary>
    /// Restores renraViaDB from the backup at filePath, moving the data file to moveTo and the log
    /// file to moveTo plus .log, so moveTo C:\data\r.mdf puts the log at C:\data\r.mdf.log.
    /// </summary>
    public void restore(string  filePath,
     string  moveTo) {
     try {
      lock(sqlConnection) {
       // RESTORE cannot run while the connection is using the target database, so the connection
       // moves to master first and returns to renraViaDB only after a successful restore.
       sqlConnection.ChangeDatabase("master");
       SqlCommand scom = new SqlCommand(@"RESTORE DATABASE [renraViaDB] from DISK = @filePath WITH REPLACE,MOVE 'renraViaDB' to @moveTo,MOVE 'renraViaDB_log' to @moveToLog;", sqlConnection);
       scom.Parameters.AddWithValue("@filePath", filePath ?? "");
       scom.Parameters.AddWithValue("@moveTo", moveTo ?? "");
       scom.Parameters.AddWithValue("@moveToLog", moveTo+".log");
       scom.ExecuteNonQuery();
       sqlConnection.ChangeDatabase("renraViaDB");
      }
     } catch( SqlException eee) {
      Logger.log ("SQL restore",eee) ;
      // SQL error 3101 means exclusive access was not obtained; the user is asked to close other
      // connections, and the exception still propagates.
      if(eee.Number == 3101){
       MessageBox.Show("Exclusive access could not be obtained because the RenraVia database is in use.\nPlease close all connections to the SQL RenraVia database or restart the SQL Server service.","Error creating RenraVia database !");
       throw eee; 
      }else {
       MessageBox.Show(eee.Message,"Error on Initial Database restores!");
       throw eee;
      }
     } catch( Exception eee) {
      Logger.log ("SQL restore",eee) ;
      MessageBox.Show (eee.Message,"Error on Initial Database restores!");
      throw eee ;
     }
    }
    /// <summary>
    /// Raised by createNewRenraViaDatabase and InitCounters for a missing script file and a missing
    /// counter row.
    /// </summary>
    public class SQLManagerException : System.Exception {
     public SQLManagerException(string text) : base(text) {}
    }
    /// <summary>
    /// Builds the database by running a script file; every error is shown in a message box and
    /// turned into a false return instead of being thrown.
    /// </summary>
    public bool createNewRenraViaDatabase(
     string  restorePathFile 
     )   { 
     DBCreator dDBCreater = null;
     try {
      if (restorePathFile==null) throw new SQLManagerException ("MSSQL create file is NULL!") ;
      if (!File.Exists(restorePathFile)) throw new SQLManagerException ("MSSQL File ["+restorePathFile+"] is missing!") ;
      SQLScriptManager scriptManager = new SQLScriptManager(sqlConnection);
      // The script is loaded against the required script version before any of it runs.
      scriptManager.Load(restorePathFile,SQLDatabase.REQUIRED_DATABASE_SCRIPT_VERSION);
      dDBCreater = new DBCreator(scriptManager);
      // The DBCreator window is shown and refreshed before executeCommands so it is visible while
      // the script runs; finally closes it on success and on failure.
      dDBCreater.Show();
      dDBCreater.Refresh();
      string result = scriptManager.executeCommands();
      Logger.log("SQL createNewRenraViaDatabase result:"+result) ;
      return true;
     } catch( Exception eee) { 
      MessageBox.Show(eee.Message,"SQLManager - Create new RenraVia Database");
      return false;
     } finally {
      if (dDBCreater!=null) dDBCreater.Close();
     }
    }
    /// <summary>
    /// Runs the DeleteUserData procedure for one user, holding the lock so no other thread changes
    /// the shared parameter before execution.
    /// </summary>
    public void DeleteUserData( int userID )   { 
     lock(sqlConnection) {
      sqlDeleteUserData.Parameters["@userID"].Value = userID;
      sqlDeleteUserData.ExecuteNonQuery() ;
     }
    }
    public void CloseDB()   { 
     sqlConnection.Close() ;
    }
    public int GetNewUser( 
     string  userName 
     )   { 
     int ret = -1;
     lock(sqlConnection) {
      sqlNewUser.Parameters["@username"].Value = userName ;
      sqlNewUser.ExecuteNonQuery() ;
      ret = (int)sqlNewUser.Parameters["@ret"].Value;
     }
     return ret;
    }
    /// <summary>
    /// Returns null both when no Info row matches key and userID and when the lookup fails, because
    /// exceptions are logged and swallowed here.
    /// </summary>
    public string GetProperty(
     string  key,
     int userID 
     )   { 
     string ret = null;
     try {
      lock(sqlConnection) {
       sqlLookUpInfo.Parameters["@key"].Value = key ;
       sqlLookUpInfo.Parameters["@userID"].Value = userID ;
       ret = ((string)sqlLookUpInfo.ExecuteScalar()) ;
      }
     } catch( Exception eee) {
      Logger.log("Error SQL_LookUpInfo key="+key,eee);
     }
     return ret;
    }
    /// <summary>
    /// Inserts the key when GetProperty found no value and updates the existing row otherwise;
    /// errors are logged and not rethrown.
    /// </summary>
    public string SetProperty(
     string  key,
     string avalue ,
     int userID 
     )   { 
     string ret = null;
     // The lookup runs before the lock is taken, so INSERT or UPDATE is chosen from the value seen
     // at that moment.
     string oldvalue = GetProperty (key ,  userID );
     try {
      lock(sqlConnection) {
       if (oldvalue==null) {
        sqlProperties.CommandText = @"	INSERT INTO [renraViaDB].[dbo].[Info] ([key],[value],[userID])  VALUES (@key,@value,@userID)";
       }  else {
        sqlProperties.CommandText = @"UPDATE [renraViaDB].[dbo].[Info] SET [value]=@value where [key]=@key and [userID]=@userID";
       }
       // CommandText is swapped on every call, so the command is prepared again each time, under
       // the lock; the parameters are set after Prepare and take effect at execution.
       sqlProperties.Prepare () ;
       sqlProperties.Parameters["@key"].Value = key ;
       sqlProperties.Parameters["@value"].Value = avalue ;
       sqlProperties.Parameters["@userID"].Value = userID ;
       ret = ((string)sqlProperties.ExecuteScalar()) ;
      }
     } catch( Exception eee) {
      Logger.log("Error SQL_LookUpInfo key="+key,eee);
     }
     return ret;
    }
    /// <summary>
    /// Maps the stored Type of a registered hash to a mood: no row gives mood.Unknown, otherwise
    /// the int is cast, so a stored 1 becomes (mood)1.
    /// </summary>
    public mood IsMessageRegistred(
     int userID ,
     string hash
     )   { 
     object ret = null ;
     lock(sqlConnection) {
      sqlIsMessageRegistred.Parameters["@HashID"].Value = hash ;
      sqlIsMessageRegistred.Parameters["@userID"].Value = userID ;
      ret = sqlIsMessageRegistred.ExecuteScalar() ;
     }
     if(ret==null) return mood.Unknown;
     return (mood)(int)ret;
    }

    /// <summary>
    /// Adds one MessageControl row for the hash and user, storing type together with the
    /// tokenizer's level and setting data.
    /// </summary>
    public void RegisterMessageHash(
     int userID ,
     string hash,
     int  type,
     renraVia.org.JMController.analysing.TokenizerType tokenizertype 
     ) {
     lock(sqlConnection) {
      sqlRegisterMessageHash.Parameters["@HashID"].Value = hash ;
      sqlRegisterMessageHash.Parameters["@userID"].Value = userID ;
      sqlRegisterMessageHash.Parameters["@Type"].Value = type ;
      // Level is cast to int and sent to a SmallInt column.
      sqlRegisterMessageHash.Parameters["@TokenLevel"].Value = (int)tokenizertype.Level ;
      sqlRegisterMessageHash.Parameters["@TokenizerData"].Value = tokenizertype.AnalyzerSettingData;
      sqlRegisterMessageHash.ExecuteNonQuery() ; 
     }
    }
    /// <summary>
    /// Deletes the MessageControl rows that match both hash and user; when nothing matches, nothing
    /// is deleted.
    /// </summary>
    public void UnRegisterMessageHash (
     int userID ,
     string hash
     ) {
     lock(sqlConnection) {
      sqlUnRegisterMessageHash.Parameters["@HashID"].Value = hash ;
      sqlUnRegisterMessageHash.Parameters["@userID"].Value = userID ;
      sqlUnRegisterMessageHash.ExecuteNonQuery() ; 
     }
    }
    public void XMLLearn(
     int userID ,
     string  tokens ,
     int aValue,
     string mood 
     ) {
     try {
      lock(sqlConnection) {
       sqlXMLLearn.Parameters["@data"].Value = tokens;
       sqlXMLLearn.Parameters["@userID"].Value = userID;
       sqlXMLLearn.Parameters["@value"].Value = aValue;
       sqlXMLLearn.Parameters["@mood"].Value = mood;
       sqlXMLLearn.ExecuteNonQuery();
      }
     } catch( Exception eee) {
      Logger.log( "XMLLearn  userID"+userID, eee ) ;
      Logger.log( "len="+tokens.Length+"  "+tokens) ;
      // After a failure the connection is reopened on renraViaDB when Broken or Closed so later
      // calls can use it, but the original exception is still rethrown to the caller.
      if (sqlConnection.State == ConnectionState.Broken) {
       Logger.log( "SQL BROKEN : REOPEN") ;
       sqlConnection.Close();
       sqlConnection.Open( ) ;
       sqlConnection.ChangeDatabase("renraViaDB");
      } else if ( sqlConnection.State == ConnectionState.Closed) {
       Logger.log( "SQL CLOSE : OPEN") ;
       sqlConnection.Open( ) ;
       sqlConnection.ChangeDatabase("renraViaDB");
      }
      throw eee;
     }
    }
    /// <summary>
    /// Returns the reader from the XMLQuery procedure; on failure any reader still open is closed
    /// and the connection is reopened if needed before the exception is rethrown.
    /// </summary>
    public SqlDataReader XMLQuery( 
     int userID ,
     string tokenXML
     ) {
     try {
      lock(sqlConnection) {
       sqlXMLQuery.Parameters["@data"].Value = tokenXML ;
       sqlXMLQuery.Parameters["@userID"].Value = userID ;
       // The reader is taken under the connection lock but stays open after return, so until the
       // caller closes it the shared connection is busy and the other commands on it will fail.
       _reader = sqlXMLQuery.ExecuteReader( ) ;
      }
     } catch( Exception eee) {
      Logger.log( "SQLManager XMLQuery  userID" +userID, eee ) ;
      Logger.log( "len="+tokenXML.Length+"  "+tokenXML) ;
      if (_reader!=null && !_reader.IsClosed) {
       _reader.Close();
      }
      if (sqlConnection.State == ConnectionState.Broken) {
       Logger.log( "SQL BROKEN : REOPEN") ;
       sqlConnection.Close();
       sqlConnection.Open( ) ;
       sqlConnection.ChangeDatabase("renraViaDB");
      } else if ( sqlConnection.State == ConnectionState.Closed) {
       Logger.log( "SQL CLOSE : OPEN") ;
       sqlConnection.Open( ) ;
       sqlConnection.ChangeDatabase("renraViaDB");
      }
      throw eee;
     }
     return _reader;
    }
    public int AllTokens (
     int userID) {
     lock(sqlConnection) {
      if(_reader!=null && !_reader.IsClosed) {
       return -2;
      } else {
       try {
        sqlGetTonkensCount.Parameters["@userID"].Value = userID;
        sqlGetTonkensCount.ExecuteNonQuery();
        return (int)sqlGetTonkensCount.Parameters["@res"].Value;
       } catch ( Exception eee ) {
        Logger.log("SQLManager.AllTokens",eee);
        return -1;
       }
      }

     }
    }
    /// <summary>
    /// Runs the UpdateCounter procedure in its own transaction, so its changes commit or roll back
    /// together; failures are shown to the user and rethrown.
    /// </summary>
    public void UpdateCounter( 
     int userID ,
     int aValue,
     string type 
     ) {
     SqlTransaction tx = null;
     try {
      lock(sqlConnection) {
       // The transaction is started inside the lock; if BeginTransaction throws, tx is still null
       // and there is nothing to roll back.
       tx = sqlConnection.BeginTransaction();
       // The command must be attached to the transaction, because SqlClient will not execute a
       // command on a connection with a pending local transaction unless it is enlisted.
       sqlUpdateCounter.Transaction = tx ;
       sqlUpdateCounter.Parameters["@userID"].Value = userID;
       sqlUpdateCounter.Parameters["@value"].Value = aValue;
       sqlUpdateCounter.Parameters["@type"].Value = type;
       sqlUpdateCounter.ExecuteNonQuery( ) ;
       tx.Commit();
      }
     }  catch ( Exception eee ) {
      if (tx!=null) tx.Rollback();
      MessageBox.Show("UpdateCounter error :curr"+eee.Message+" val="+aValue+" type="+type) ;
      throw eee ;
     }
    }
    /// <summary>
    /// Reads the first row of GetCounter, taking columns 1 and 2 as the good and bad counts and
    /// wrapping them in a SQLCounter with type codes G and B; a missing row raises
    /// SQLManagerException.
    /// </summary>
    public SQLCounter InitCounters(
     int userID 
     ) {
     SQLCounter ret =null;
     SqlDataReader reader = null ;
     lock(sqlConnection) {
      try {
       sqlGetCounters.Parameters["@userID"].Value = userID ;
       reader = sqlGetCounters.ExecuteReader();
       if(reader.Read()) {
        int good = reader.GetInt32(1);
        int bad = reader.GetInt32(2);
        ret = new SQLCounter(this,
         userID ,
         "G",
         "B",
         good,
         bad);
        Logger.log("SQL init counters : good:"+good+" bad="+bad) ;
       }
       reader.Close() ;
       if (ret==null) throw new SQLManagerException("Message Counter missing!");
      } catch( Exception eee){
       Logger.log("InitCounters ",eee) ;
       throw eee;
      } finally {
       // Closes the reader if an exception left it open, so the shared connection is free for the
       // other commands.
       if ( reader!=null && !reader.IsClosed) {
        reader.Close();
       }
      }
      return ret;
     }
    }
    /// <summary>
    /// Logs each state change of the connection with its new and previous state.
    /// </summary>
    private void sqlConnection_StateChange(object sender, System.Data.StateChangeEventArgs e) {
     Logger.log( "Connection changed :curr"+e.CurrentState+" orig"+e.OriginalState ) ;
    }
   }
}
