/*
 * xUnit tests that drive the punch import form through real WinForms against the in-process
 * service. Service gives a test a fresh temp copy of KQ_Punch.xml, Run shows the form and answers
 * each modal message box from a timer while recording its text, Save fills year and month and
 * clicks Save, and Imported reads the stored 2026/11 rows back through the service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.KQ;
using ZENLEREX.Win.Common;

public class KQ_PunchImportTests
{
    /// <summary>
    /// Employee numbers of the data file's 2026/11 punches, in file order, as a fresh import should
    /// store them.
    /// </summary>
    static readonly string[] November = { "E001", "E002", "E001" };

    // The stand-in over a fresh copy of the data file; imported adds an earlier 2026/11 import.
    static void Service(bool imported)
    {
        string file = Path.GetTempFileName(), data = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KQ_Punch.xml"));
        // Relies on the file's root element closing with </KQ>; without it Replace changes nothing
        // and the file is copied as is.
        File.WriteAllText(file, imported ? data.Replace("</KQ>", "<KQ_Punch><KQYear>2026</KQYear><KQMonth>11</KQMonth><EmpNo>OLD</EmpNo></KQ_Punch></KQ>") : data);
        StaticVariable.sZENLEREXWebService = new ZENLEREXWebService(file);
    }

    // Shows the form, clicks the button and answers each message box; returns their messages.
    static List<string> Run(Form form, string button = null, DialogResult answer = DialogResult.Yes)
    {
        var said = new List<string>();
        var timer = new Timer { Interval = 100 };
        // A Windows Forms timer ticks on the UI thread, and a modal box keeps pumping messages, so
        // ticks still arrive while PerformClick or Show is blocked on one.
        timer.Tick += (s, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
            {
                // GetField gives null on a modal form without this private field, and GetValue
                // then throws.
                said.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.DialogResult = answer;
            }
        };
        // Started before Show so boxes raised while the form loads are answered too.
        timer.Start();
        form.Show();
        if (button != null) ((Button)form.Controls[button]).PerformClick();
        timer.Stop();
        return said;
    }

    static List<string> Save(Form form, string year, string month, DialogResult answer = DialogResult.Yes)
    {
        form.Controls["KQYear"].Text = year;
        form.Controls["KQMonth"].Text = month;
        return Run(form, "SaveButton", answer);
    }

    static IEnumerable<object> Imported()
    {
        var ds = new DataSet("KQ_PunchImport_Query");
        ds.Tables.Add().Columns.AddRange(new[] { new DataColumn("KQYear"), new DataColumn("KQMonth") });
        ds.Tables[0].Rows.Add(2026, 11);
        // ds is both input and output: InDataSet keeps the request while ds is replaced by the
        // result.
        StaticVariable.sZENLEREXWebService.Execute(ds, ref ds);
        return ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["EmpNo"]);
    }

    [Fact]
    public void ImportsAMonthAndStaysOpenEmptied()
    {
        Service(false);
        var form = Program.CreateForm();
        // CreateForm leaves QueryData null, and UpdateQueryData merges into it.
        form.QueryData = new DataTable();
        Assert.Equal(new[] { "保存完毕！" }, Save(form, "2026", "11"));
        Assert.Equal(November, form.QueryData.Rows.Cast<DataRow>().Select(r => r["EmpNo"]));
        Assert.Equal("", form.Controls["KQYear"].Text + form.Controls["KQMonth"].Text);
    }

    [Fact]
    public void EditDataShowsTheMonthAndReimportsThenCloses()
    {
        Service(true);
        var form = Program.CreateForm("EditData", "2026", "11");
        Assert.Empty(Run(form));
        Assert.Equal("2026/11", form.Controls["KQYear"].Text + "/" + form.Controls["KQMonth"].Text);
        // Both boxes are answered Yes, the overwrite question first.
        Assert.Equal(new[] { "已经存在当前年月记录，是否覆盖？", "保存完毕！" }, Run(form, "SaveButton"));
        Assert.Equal(November, Imported());
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void CancelCloses()
    {
        var form = Program.CreateForm();
        Run(form, "CancelOperationButton");
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void AnEmptyFieldStopsSave()
    {
        Service(false);
        // A lone space fails, since validation trims.
        Assert.Equal(new[] { "年份不能为空！" }, Save(Program.CreateForm(), " ", "11"));
        Assert.Empty(Imported());
    }

    [Fact]
    public void NoToOverwriteLeavesTheImport()
    {
        Service(true);
        Assert.Equal(new[] { "已经存在当前年月记录，是否覆盖？" }, Save(Program.CreateForm(), "2026", "11", DialogResult.No));
        Assert.Equal(new[] { "OLD" }, Imported());
    }

    [Fact]
    public void AMissingRecordOrQueryDataBlocksSave()
    {
        Service(true);
        var missing = Program.CreateForm("EditData", "2026", "12");
        Assert.Equal(new[] { "当前记录已被删除！" }, Run(missing));
        Assert.False(missing.Controls["SaveButton"].Enabled);
        var query = Program.CreateForm("QueryData", "2026", "11");
        Assert.Empty(Run(query));
        Assert.False(query.Controls["SaveButton"].Enabled);
    }

    [Fact]
    public void AFailedCallShowsTheServiceMessageAndStaysOpen()
    {
        Service(false);
        var form = Program.CreateForm();
        Assert.Equal(new[] { "年份和月份必须是数字！" }, Save(form, "2026", "x"));
        Assert.False(form.IsDisposed);
    }
}
