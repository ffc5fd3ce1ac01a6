// Stand-in for the client's web service, a server that can't be had here: runs the punch
// import's object codes in process over a data file (table Punch: the punch clock's records).
using System;
using System.Data;

namespace ZENLEREX.Win.Common
{
    public class ZENLEREXWebService
    {
        private string DataFile;
        private DataSet Data = new DataSet("KQ");

        public ZENLEREXWebService(string DataFile)
        {
            this.DataFile = DataFile;
            Data.Tables.Add("KQ_Punch").Columns.AddRange(new[] { new DataColumn("KQYear"), new DataColumn("KQMonth"), new DataColumn("EmpNo"), new DataColumn("PunchTime") });
            Data.ReadXml(DataFile, XmlReadMode.InferSchema);
        }

        public bool Execute(DataSet InDataSet, ref DataSet OutDataSet)
        {
            OutDataSet = new DataSet();
            string Code = InDataSet.DataSetName;
            bool Import = Code == "KQ_PunchImport_Import", Judge = Code == "KQ_PunchImport_JudgeDate";
            DataRow Condition = InDataSet.Tables[0].Rows[0];
            int Year, Month;
            if (!int.TryParse(Condition["KQYear"].ToString(), out Year) || !int.TryParse(Condition["KQMonth"].ToString(), out Month))
                return Fail(OutDataSet, "年份和月份必须是数字！");

            DataTable Imported = Data.Tables["KQ_Punch"], Result = Imported.Clone();
            foreach (DataRow Row in Imported.Select())
            {
                if (Row["KQYear"] + "/" + Row["KQMonth"] != Year + "/" + Month) continue;
                if (Import) Row.Delete();
                else Result.ImportRow(Row);
            }
            if (Import)
            {
                foreach (DataRow Punch in Data.Tables["Punch"].Rows)
                {
                    DateTime Time = DateTime.Parse(Punch["PunchTime"].ToString());
                    if (Time.Year == Year && Time.Month == Month) Imported.Rows.Add(Year, Month, Punch["EmpNo"], Punch["PunchTime"]);
                }
                Data.AcceptChanges();
                Data.WriteXml(DataFile);
            }
            if (Judge) Result.TableName = "BaseSetDataTable";
            OutDataSet.Tables.Add(Result);
            return true;
        }

        private static bool Fail(DataSet OutDataSet, string Message)
        {
            OutDataSet.Tables.Add("Exception").Columns.Add("Message");
            OutDataSet.Tables["Exception"].Rows.Add(Message);
            return false;
        }
    }
}
