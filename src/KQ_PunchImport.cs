/*
 * Runs a server-side import of the form's input through the shared web service, after first asking
 * the server whether matching records already exist and getting the user's consent to overwrite
 * them. Saving runs validation, the existence check and the import call. When a query result is
 * attached, it then runs a re-query that refreshes that result. On load in edit, query or copy
 * mode, the form fills itself from a query and blocks further operation if that fails. Server
 * failures are shown using the message in the returned Exception table.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.KQ
{
    public class KQ_PunchImport : FrmCommonlyInput
    {
        private System.ComponentModel.Container components = null;
        public KQ_PunchImport()
        {
            InitializeComponent();
        }
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CancelOperationButton
            // 
            this.CancelOperationButton.Location = new System.Drawing.Point(303, 14);
            this.CancelOperationButton.Name = "CancelOperationButton";
            this.CancelOperationButton.Click += new System.EventHandler(this.CancelOperationButton_Click);
            // 
            // SaveButton
            // 
            this.SaveButton.Location = new System.Drawing.Point(221, 14);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // FrmCommonlyInput
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(410, 271);
            this.InputControlsStylesCode = "KQ_PunchImport";
            this.Name = "KQ_PunchImport";
            this.Text = "FrmCommonlyInput";
            this.ServerInsertOperationObjectCode = "KQ_PunchImport_Import";
            this.OperationStateChange += new System.EventHandler(this.KQ_PunchImport_OperationStateChange);
            this.Load += new System.EventHandler(this.KQ_PunchImport_Load);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Returns true when the server returns rows, false when the call succeeds with none, and
        /// null when the call fails after showing the error. Callers must treat null as abort, not
        /// as "no records".
        /// </summary>
        private bool? JudgeDate()
        {
            AccessDataSet SqlExecutor = new AccessDataSet();
            DataSet ds = SqlExecutor.CreatInDataSet("KQ_PunchImport_JudgeDate");
            CommonlyInputGetData(ds);
            DataSet OutDataSet = null;
            if (StaticVariable.sZENLEREXWebService.Execute(ds, ref OutDataSet))
            {
                // Any returned row means records already exist for the chosen year and month.
                if (OutDataSet.Tables["BaseSetDataTable"].Rows.Count > 0) return true;
            }
            else
            {
                MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return null;
            }
            return false;
        }

        /// <summary>
        /// Returns true only after a successful import. The refresh of QueryData that follows does
        /// not change the result; a failed re-query only shows its own error. Example: validation
        /// passes, JudgeDate returns true and the user answers No, so false is returned and nothing
        /// is sent.
        /// </summary>
        private bool SaveOperation()
        {
            bool Result = false;
            DataSet OutDataSet = null;
            if (!CommonlyInputDataValidity())
            {
                return false;
            }

            bool? Exists = JudgeDate();
            // Null means the check already failed and reported its message, so no import is
            // attempted.
            if (Exists == null) return false;
            if (Exists == true)
            {
                if (MessageBox.Show("已经存在当前年月记录，是否覆盖？", StaticVariable.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes)
                    return false;
            }

            AccessDataSet SqlExecutor = new AccessDataSet();

            DataSet InDataSet = SqlExecutor.CreatInDataSet("KQ_PunchImport_Import");
            CommonlyInputGetData(InDataSet);

            if (StaticVariable.sZENLEREXWebService.Execute(InDataSet, ref OutDataSet))
            {
                if (QueryData != null)
                {
                    UpdateQueryCondition();

                    // OutDataSet is reused here: the import reply is replaced by the re-query
                    // reply.
                    if (QueryOperation(ServerQueryOperationObjectCode, out OutDataSet))
                    {
                        UpdateQueryData(OutDataSet.Tables[MainTableName]);
                    }
                }

                Result = true;

                MessageWindow.Show("保存完毕！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            return Result;
        }

        private bool BrowseOperation()
        {
            DataSet QueryDataSet;
            if (QueryOperation(this.ServerQueryOperationObjectCode, out QueryDataSet))
            {
                if (QueryDataSet.Tables[this.MainTableName].Rows.Count == 0)
                {
                    MessageWindow.Show("当前记录已被删除！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return false;
                }
                else
                {
                    CommonlyInputBrowseData(QueryDataSet);
                    return true;
                }
            }
            else return false;
        }

        /// <summary>
        /// Adds the shared QueryCondition table to the request and removes it again on both paths
        /// before disposing. A DataTable can belong to only one DataSet at a time, so the same
        /// table can then be added to the next request.
        /// </summary>
        private bool QueryOperation(string ObjectCode, out DataSet OutDataSet)
        {
            AccessDataSet SqlExecutor = new AccessDataSet();

            DataSet InDataSet = SqlExecutor.CreatInDataSet(ObjectCode);

            InDataSet.Tables.Add(QueryCondition);
            OutDataSet = null;
            if (StaticVariable.sZENLEREXWebService.Execute(InDataSet, ref OutDataSet))
            {
                InDataSet.Tables.Remove("QueryCondition");
                InDataSet.Dispose();

                return true;
            }
            else
            {
                InDataSet.Tables.Remove("QueryCondition");
                InDataSet.Dispose();

                MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);

                return false;
            }
        }

        private void KQ_PunchImport_Load(object sender, EventArgs e)
        {
            // Cuts the title at the first "-", so "Import-Edit" becomes "Import". A dash at
            // position 0 leaves the title unchanged.
            int i = this.Text.IndexOf("-");
            if (i > 0) this.Text = this.Text.Substring(0, i);
            if (OperationState == OperationStateEvents.EditData ||
                OperationState == OperationStateEvents.QueryData ||
                Copy)
            {
                // If the query fails or finds no rows, the form is marked as not allowing further
                // operation.
                if (!BrowseOperation()) IsAllowOperation = false;
            }
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (SaveOperation())
            {
                // After a successful save in add mode the form stays open with its state
                // reassigned; in any other mode it closes.
                if (OperationState == OperationStateEvents.AddData) OperationState = OperationStateEvents.AddData;
                else Close();
            }
        }

        private void CancelOperationButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void KQ_PunchImport_OperationStateChange(object sender, EventArgs e)
        {
            // Query mode disables saving; other states leave the button's Enabled value as it was.
            if (OperationState == OperationStateEvents.QueryData) SaveButton.Enabled = false;
        }
    }
}
