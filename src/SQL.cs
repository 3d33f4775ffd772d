using System.Threading;

using Npgsql;

namespace FilterBot
{
    class SQL
    {
        private NpgsqlDataSource DataSource;

        public SQL(string ConnectionString)
        {
            DataSource = NpgsqlDataSource.Create(ConnectionString);
        }

        private object Execute(string Text, params object[] Values)
        {
            using (NpgsqlCommand Command = DataSource.CreateCommand(Text))
            {
                foreach (object Value in Values)
                {
                    Command.Parameters.Add(new NpgsqlParameter { Value = Value });
                }

                return Command.ExecuteScalar();
            }
        }

        /// <summary>
        /// A character just asked for with SendCreateCharacter is written by the world manager a
        /// moment later, so the lookup waits up to five seconds for its row, and fails without one.
        /// </summary>
        public int GetnCharNoFromsID(string sID)
        {
            object nCharNo;
            int Try = 0;

            while ((nCharNo = Execute("SELECT nCharNo FROM tCharacter WHERE sID = $1 ORDER BY nCharNo LIMIT 1", sID)) == null && Try++ < 50)
            {
                Thread.Sleep(100);
            }

            return (int)nCharNo;
        }

        public bool PermissionRowExists(int nCharNo)
        {
            return Execute("SELECT 1 FROM tPermission WHERE nCharNo = $1", nCharNo) != null;
        }

        public void InserttPermission(int nCharNo)
        {
            Execute("INSERT INTO tPermission (nCharNo) VALUES ($1)", nCharNo);
        }

        public void SetnAdminLevelFornCharNo(int nCharNo, int Level)
        {
            Execute("UPDATE tCharacter SET nAdminLevel = $2 WHERE nCharNo = $1", nCharNo, Level);
        }

        public void GiveAlltPermissions(int nCharNo)
        {
            Execute("UPDATE tPermission SET bKick = TRUE, bBan = TRUE, bMute = TRUE WHERE nCharNo = $1", nCharNo);
        }
    }
}
