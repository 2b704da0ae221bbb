/*
 * Reads contact entries from a text file, one per line, and returns the lines whose trimmed length
 * is more than 2 characters. Errors are logged rather than thrown, and the caller gets whatever
 * lines were collected before the failure.
 */
using System;
using System.Collections;
using System.IO;
using _veltavo.org.util;

namespace renraVia.org.JMController.blockList
{
	/// <summary>
	/// provides a List of EMailAdresses readLine by readLine
	/// </summary>
    public class FileBasedContactProvider : contactItemsProvider
    {
        string _fileName;
        public FileBasedContactProvider(string fileName)
        {
            this._fileName = fileName;
        }

        public override IList getItems()
        {
            ArrayList ret = new ArrayList();

            FileStream stream = null;

            int count = 0;
            try
            {
                Logger.log("fileBasedContactProvider "+this._fileName);
                // FileShare.ReadWrite lets the file be read while another process has it open for
                // writing.
                stream = new FileStream(this._fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader reader = new StreamReader(stream);
                string line = "";
                while (line!=null)
                {
                    line = reader.ReadLine();
                    // The check uses the trimmed text, but the line is added as read, with its
                    // surrounding whitespace. Blank lines and lines of 1 or 2 characters are
                    // skipped.
                    if ((line!=null) && (line.Trim().Length>2))
                    {
                        ret.Add(line);
                        count++;
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                Logger.log("contactList " + ex);
                // A missing file fails at open, before any line is read, so the caller receives an
                // empty list.
                count= -2;
            }
            catch (Exception ex)
            {
                Logger.log("contactList " +ex);
                count=-1;
            }
            finally
            {
                // stream stays null when the FileStream constructor threw, so there is nothing to
                // close then.
                if (stream != null)
                {
                    stream.Close();
                }
                
            }
            return ret;
        }
    }
}
