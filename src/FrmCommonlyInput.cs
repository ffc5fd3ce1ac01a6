/*
 * Base input form whose style code lays out one captioned TextBox per field from
 * InputControlsStyles.xml, with protected helpers a subclass uses to move those fields to and from
 * DataSets. Validation, GetData and BrowseData all walk the boxes in layout order. Setting
 * OperationState clears the boxes on AddData and raises OperationStateChange, and
 * UpdateQueryCondition copies controls into QueryCondition's single row, matched by column name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.Frm
{
    public class FrmCommonlyInput : Form
    {
        protected Button SaveButton = new Button();
        protected Button CancelOperationButton = new Button();
        private List<TextBox> InputControls = new List<TextBox>();
        private OperationStateEvents operationState;
        public event EventHandler OperationStateChange;
        public string ServerInsertOperationObjectCode { get; set; }
        public string ServerQueryOperationObjectCode { get; set; }
        public string MainTableName { get; set; }
        public DataTable QueryData { get; set; }
        public DataTable QueryCondition { get; set; }
        public bool Copy { get; set; }

        public FrmCommonlyInput()
        {
            SaveButton.Text = "保存";
            CancelOperationButton.Text = "取消";
            Controls.Add(SaveButton);
            Controls.Add(CancelOperationButton);
        }

        // Lays out a caption and a TextBox, named after its field, for each field of the style code.
        public string InputControlsStylesCode
        {
            set
            {
                DataSet Styles = new DataSet();
                Styles.ReadXml(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InputControlsStyles.xml"));
                foreach (DataRow Row in Styles.Tables[0].Rows)
                {
                    if (Row["StylesCode"].ToString() != value) continue;
                    // Each field sits 30 pixels below the last: the first at y 60, the third at
                    // 120. Setting the property again appends more fields below the existing ones.
                    int y = 60 + 30 * InputControls.Count;
                    Controls.Add(new Label { Text = Row["Caption"].ToString(), Location = new Point(40, y + 3) });
                    // Tag keeps the caption for the empty-field message, and Name lets
                    // Controls[name] and the DataTable column names find this box.
                    TextBox Input = new TextBox { Name = Row["FieldName"].ToString(), Tag = Row["Caption"], Location = new Point(150, y) };
                    Controls.Add(Input);
                    InputControls.Add(Input);
                }
            }
        }

        public bool IsAllowOperation { set { SaveButton.Enabled = value; } }

        public OperationStateEvents OperationState
        {
            get { return operationState; }
            set
            {
                operationState = value;
                if (value == OperationStateEvents.AddData)
                    foreach (TextBox Input in InputControls) Input.Text = "";
                // Raised on every set, even to the same state, and only after the clearing, so
                // handlers already see empty boxes.
                if (OperationStateChange != null) OperationStateChange(this, EventArgs.Empty);
            }
        }

        protected bool CommonlyInputDataValidity()
        {
            foreach (TextBox Input in InputControls)
            {
                // Whitespace-only text counts as empty; the first empty box is reported and
                // focused, and an empty list passes.
                if (Input.Text.Trim() != "") continue;
                MessageWindow.Show(Input.Tag + "不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                Input.Focus();
                return false;
            }
            return true;
        }

        protected void CommonlyInputGetData(DataSet ds)
        {
            // Tables.Add throws if ds already holds a table of this name, and Columns.Add throws
            // on a repeated field name.
            DataTable Table = ds.Tables.Add(MainTableName);
            foreach (TextBox Input in InputControls) Table.Columns.Add(Input.Name);
            Table.Rows.Add(InputControls.ConvertAll(Input => (object)Input.Text.Trim()).ToArray());
        }

        protected void CommonlyInputBrowseData(DataSet ds)
        {
            // Throws when the table has no rows, and every box's field name must be a column of
            // it.
            DataRow Row = ds.Tables[MainTableName].Rows[0];
            foreach (TextBox Input in InputControls) Input.Text = Row[Input.Name].ToString();
        }

        protected void UpdateQueryCondition()
        {
            foreach (DataColumn Column in QueryCondition.Columns)
                QueryCondition.Rows[0][Column] = Controls[Column.ColumnName].Text.Trim();
        }

        protected void UpdateQueryData(DataTable Table)
        {
            // QueryData must be set first; with no primary key the rows are appended, and columns
            // it lacks are added.
            QueryData.Merge(Table);
        }
    }
}
