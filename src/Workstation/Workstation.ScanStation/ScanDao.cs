/*
 * Keeps scan records in a list that is loaded from a JSON file when the object is built, and
 * rewrites the whole file after every saveOrUpdate or delete. Records are matched only by
 * ScanFilename through LocalScanItem's equality, so load and delete search with a new item that
 * holds just the filename. An empty list removes the file, and a missing or zero-length file loads
 * as an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELDEBEX.Utils.Json;

namespace PELDEBEX.Client.Workstation.ScanStation
{
    /// <summary>
    /// Scan file and metadata's management. including save, update, load and delete.
    /// </summary>
    public class ScanDao : IScanDao
    {
        public ScanDao(string dataFile)
        {
            m_dataFile = dataFile;
            m_data = LoadJsonFile();
        }

        #region IScanDao members

        public void saveOrUpdate(LocalScanItem localScanItem)
        {
            // IndexOf uses Equals, so a record with the same ScanFilename is replaced whole,
            // including its comment and ids.
            int index = m_data.IndexOf(localScanItem);
            if (index > -1)
            {
                m_data[index] = localScanItem;
            }
            else
            {
                m_data.Add(localScanItem);
            }

            UpdateJsonFile();
        }

        public LocalScanItem load(string scanFilename)
        {
            // Filenames are compared exactly and case-sensitively, so "a.jpg" and "A.jpg" are
            // different records.
            int index = m_data.IndexOf(new LocalScanItem(scanFilename));
            return index <= -1 ? null : m_data[index];
        }

        public void delete(string scanFilename)
        {
            m_data.Remove(new LocalScanItem(scanFilename));
            UpdateJsonFile();
        }

        #endregion

        #region private helpers

        /// <summary>
        /// Writes the items to the JSON file, or deletes the file when there are none.
        /// </summary>
        private void UpdateJsonFile()
        {
            if (m_data == null || m_data.Count == 0)
            {
                if (File.Exists(m_dataFile))
                {
                    // Clears a read-only attribute, which would otherwise make File.Delete throw.
                    File.SetAttributes(m_dataFile, FileAttributes.Normal);
                    File.Delete(m_dataFile);
                }
            }
            else
            {
                JsonUtils.ToJsonFile(m_data, m_dataFile, null, false);
            }
        }

        private IList<LocalScanItem> LoadJsonFile()
        {
            if (!File.Exists(m_dataFile) || new FileInfo(m_dataFile).Length == 0)
            {
                return new List<LocalScanItem>();
            }
            return JsonUtils.FromJsonFile<IList<LocalScanItem>>(m_dataFile, null);
        }

        #endregion

        private readonly string m_dataFile;
        public IList<LocalScanItem> m_data;
    }
}
