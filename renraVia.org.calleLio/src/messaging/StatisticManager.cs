/*
 * Keeps mail statistics at two levels. Per-day entries go in a Hashtable and are saved to a binary
 * file. A running total goes to the database connection as the "STATISTICS" property. The
 * constructor subscribes to the message processor: each update counts one new mail, and a normal
 * finish writes the running total. `open` needs an open connection and must run before use;
 * `close` or the finalizer saves the file only when there are unsaved changes. Training snapshots
 * and their parsing share the same colon-separated property format.
 */
using System;
using System.Collections;
using renraVia.org.JMController;
using _veltavo.org.messaging;
using renraVia.org.calleLio.factory;
using _veltavo.org.util;
using renraVia.org.JMController.database;

using System.IO;

namespace renraVia.org.calleLio.messaging
{
    /// <summary>
    /// Collects message statistics per day and stores them to the HD
    /// </summary>
    public class StatisticManager
    {
        /// <summary>
        /// Written as the file header string; `load` rejects a file whose header differs.
        /// </summary>
        public static Version VERSION = new Version(1,3,0);

        /// <summary>
        /// Keys are longs of the form year*10000 + month*100 + day; values are the merged
        /// `StatisticData` for that day.
        /// </summary>
        private Hashtable _dataTable;
        private DateTime _created;

        /// <summary>
        /// Set by every `putStatistic` and cleared only after a complete load or a save; `close`
        /// saves only while it is true.
        /// </summary>
        private bool _hasChanged = false;
        private StatisticData _databaseStatistic;        
        private StatisticData _initialTraining;

        private JunkMessagesController _AI;
        private JCConnection _connection;

        public StatisticManager(JCConnection connection, MessageProcessor nmm)
        {
            _connection = connection;
            
            _dataTable = new Hashtable();
            _created = DateTime.Now;

            _databaseStatistic = new StatisticData();

            _AI = nmm.JMC;
            nmm.OnHasUpdate += new OnUpdate(nmm_OnHasUpdate);
            nmm.OnHasFinished += new OnFinish(nmm_OnHasFinished);
        }

        public void open()
        {
            if (!_connection.isOpen)
                throw new Exception("StatisticManager needs a valid open Database!");

            // Loading runs first because `putStatistic` also adds each loaded day into
            // `_databaseStatistic`. The stored property read next replaces that sum whenever it
            // exists.
            load();
            string data = _connection.GetProperty("STATISTICS");
            if (data != null)
            {
                _databaseStatistic = StringToStatisticData(data);
            }
        }
        /// <summary>
        /// Expects three colon-separated numbers in the order not-recognised, false positive, new
        /// mail; fewer than three parts throws `IndexOutOfRangeException`.
        /// </summary>
        private StatisticData StringToStatisticData(string data)
        {
            string[] updates = data.Split(':');
            float notRecon = float.Parse(updates[0]);
            float falsePos = float.Parse(updates[1]);
            float newMail = float.Parse(updates[2]);

            return new StatisticData(notRecon, falsePos, newMail);
        }
        /// <summary>
        /// Tries to save any pending changes when the object is finalized. This runs on the
        /// finalizer thread, where the connection may already be closed or finalized, so a failed
        /// save is dropped rather than ending the process.
        /// </summary>
        ~StatisticManager()
        {
            try
            {
                close();
            }
            catch (Exception)
            {
            }
        }
        private void putStatistic(StatisticData data)
        {            
            if (_databaseStatistic != null) _databaseStatistic.Add(data);

            DateTime date = data.Date;
            // For example, month 3 and day 7 of year Y give Y*10000 + 307, so all entries for the
            // same day share one key.
            long n = date.Year * 10000 + date.Month * 100 + date.Day;
            // The Hashtable indexer returns null for a missing key, so a day's first entry stores
            // the passed object itself and later entries are merged into it.
            StatisticData ti = (StatisticData)_dataTable[n];
            if (ti == null)
            {
                _dataTable.Add(n, data);
            }
            else
            {
                ti.Add(data);
            }
            _hasChanged = true;
        }
        /// <summary>
        /// Adds one to the first counter only when the controller reports the message as trained
        /// Good.
        /// </summary>
        public void DeleteAsSpam(_veltavo.org.messaging.Message aMessage)
        {
            if (_AI.IsMessageTrained(aMessage) == mood.Good)
            {
                putStatistic(new StatisticData(1, 0, 0));
            }
        }
        /// <summary>
        /// Adds one to the second counter only when the message is reported as trained Bad.
        /// </summary>
        public void RecoverFromSpam(_veltavo.org.messaging.Message aMessage)
        {
            if (_AI.IsMessageTrained(aMessage) == mood.Bad)
            {
                putStatistic(new StatisticData(0, 1, 0));
            }
        }
        public void CountNewMail()
        {
            putStatistic(new StatisticData(0, 0, 1));
        }
        public DateTime CreateTime
        {
            get
            {
                return _created;
            }
        }
        /// <summary>
        /// Sums the days whose Date is later than now minus `days`, counting time of day; `days` 0
        /// moves the cut-off to `DateTime` tick zero so every entry counts.
        /// </summary>
        public StatisticData search(int days)
        {
            DateTime lastDate = DateTime.Now.AddDays(-1 * days);
            if (days == 0)
                lastDate = new DateTime(0); //set Date the lowest that's possible
            StatisticData statistic = new StatisticData();
            foreach (StatisticData ti in _dataTable.Values)
            {
                if (ti.Date > lastDate)
                {
                    statistic.Add(ti);
                }
            }
            return statistic;
        }
        /// <summary>
        /// Clears only the per-day table and creation time; the running total in
        /// `_databaseStatistic` is kept and written again by `save`.
        /// </summary>
        public void Reset()
        {
            _dataTable = new Hashtable();
            _created = DateTime.Now;
            save();
        }
        /// <summary>
        /// A missing file, a version mismatch or a read error is logged, not thrown. After a
        /// partial read the table keeps the entries already read and `_hasChanged` stays true.
        /// </summary>
        private void load()
        {
            FileStream aFileStream = null;
            try
            {
                Logger.log("loading settings");
                aFileStream = new FileStream(jcFactory.ApplicationData["STATTINF"], FileMode.Open);
                BinaryReader reader = new BinaryReader(aFileStream);

                Version aVersion = new Version(reader.ReadString());

                if (aVersion != VERSION)
                {
                    throw new Exception("Invalid Statistic RenraVia.NAME Setting version!");
                }
                _created = new DateTime(reader.ReadInt64());

                int count = reader.ReadInt32();
                _dataTable = new Hashtable();
                for (int i = 0; i < count; i++)
                {
                    StatisticData ti = StatisticData.create(reader);
                    putStatistic(ti);
                }
                aFileStream.Close();
                _hasChanged = false;
            }
            catch (FileNotFoundException fnfe)
            {
                Logger.log("Setting Manager " + fnfe);
            }
            catch (Exception e)
            {
                Logger.log("Setting Manager " + e);
            }
            finally
            {
                if (aFileStream != null)
                {
                    aFileStream.Close();
                }
            }
        }
        public void close()
        {
            if (_hasChanged)
            {
                save();
            }
        }
        /// <summary>
        /// Format "notRecon:falsePositiv:count", the same one `StringToStatisticData` reads back.
        /// </summary>
        private void storeDatabaseStatistsic()
        {
            if (_databaseStatistic != null)
            {
                string data = "" + _databaseStatistic.NotRecon + ":" + _databaseStatistic.FalsePositiv + ":" + _databaseStatistic.Count;

                _connection.SetProperty("STATISTICS", data);
            }
        }
        public StatisticData DatabaseStatistic
        {
            get
            {
                return _databaseStatistic;
            }
        }
        /// <summary>
        /// Stores "good:junk:ticks" under TRAINING_INIT, plus the controller's token and feature
        /// switches as property strings.
        /// </summary>
        public void MakeTrainingSnapShot()
        {
            string data = "" + _AI.GoodMessagesCount + ":" + _AI.JunkMessagesCount + ":" + DateTime.Now.Ticks;

            _connection.SetProperty("TRAINING_INIT", data);

            _connection.SetProperty("USE_DOUBLETOKEN", "" + _AI.UseDoubleTokens);
            _connection.SetProperty("Use_TokenDegenerator", "" + _AI.UseTokenDegenerator);
            _connection.SetProperty("Use_BNR", "" + _AI.UseBNR);
            _connection.SetProperty("USE_FEATURES", "" + _AI.UseFeatures);
        }
        /// <summary>
        /// Read lazily once; the third field is also turned from ticks into the snapshot's Date,
        /// and without a snapshot an empty `StatisticData` is returned.
        /// </summary>
        public StatisticData InitialTrainingStatistic
        {
            get
            {
                if (_initialTraining == null)
                {
                    string data = this._connection.GetProperty("TRAINING_INIT");
                    if (data != null)
                    {
                        _initialTraining = StringToStatisticData(data);
                        _initialTraining.Date = new DateTime(long.Parse(data.Split(':')[2]));
                    }
                    else
                    {
                        _initialTraining = new StatisticData();
                    }
                }
                return _initialTraining;
            }
        }
        /// <summary>
        /// Writes the database property first, then overwrites the file with the version string,
        /// creation ticks, entry count and each entry in turn.
        /// </summary>
        public void save()
        {
            Logger.log("save Statisticts ");
            storeDatabaseStatistsic();

            using (FileStream aFileStream = new FileStream(jcFactory.ApplicationData["STATTINF"], FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(aFileStream);

                writer.Write(VERSION.ToString());
                writer.Write(_created.Ticks);

                writer.Write(_dataTable.Count);
                foreach (StatisticData ti in _dataTable.Values)
                {
                    ti.writeInto(writer);
                }
                aFileStream.Flush();
                aFileStream.Close();
            }
            _hasChanged = false;
            Logger.log("saved");
        }
        private void nmm_OnHasUpdate(ClassifiedMessage aMessage)
        {
            CountNewMail();
        }

        /// <summary>
        /// The running total is written to the database only for a normal finish.
        /// </summary>
        private void nmm_OnHasFinished(FinishType type)
        {
            if (type == FinishType.Normal)
            {
                storeDatabaseStatistsic();
            }
        }
    }
}
