/*
 * Main points the shared web service at KQ_Punch.xml beside the program, then runs the punch
 * import form that CreateForm builds with the query object code, main table name and a one-row
 * year and month query condition.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.KQ
{
    public class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            StaticVariable.sZENLEREXWebService = new ZENLEREXWebService(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KQ_Punch.xml"));
            Application.Run(CreateForm(args));
        }

        // What the client's list does: given `EditData|QueryData|Copy YEAR MONTH`, opens that month.
        public static KQ_PunchImport CreateForm(params string[] args)
        {
            KQ_PunchImport Form = new KQ_PunchImport();
            Form.ServerQueryOperationObjectCode = "KQ_PunchImport_Query";
            Form.MainTableName = "KQ_Punch";
            DataTable Condition = Form.QueryCondition = new DataTable("QueryCondition");
            Condition.Columns.Add("KQYear");
            Condition.Columns.Add("KQMonth");
            // Any other count, none included, leaves an empty condition row and the state at its
            // default AddData without running the setter.
            if (args.Length != 3) { Condition.Rows.Add(); return Form; }
            Condition.Rows.Add(args[1], args[2]);
            if (args[0] == "Copy") Form.Copy = true;
            else Form.OperationState = (OperationStateEvents)Enum.Parse(typeof(OperationStateEvents), args[0]);
            return Form;
        }
    }
}
