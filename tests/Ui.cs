using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using AddressPlus;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs a window test as the program does: a frmMain first, dialogs answered from a timer.</summary>
static class Ui
{
    static Exception failure;		// from a dialog's answer
    static List<Timer> timers = new List<Timer>();		// answers not yet given

    public static void Run(Action<frmMain> test, bool bHelpClips = false)
    {
        // dlgSearch reads Locality.txt from Application.StartupPath, which under the test host is the
        // host's own folder, not the program's.
        string sLocality = Path.Combine(Application.StartupPath, "Locality.txt");
        if (!File.Exists(sLocality))
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(frmMain).Assembly.Location), "Locality.txt"), sLocality);

        Exception error = null;
        failure = null;
        frmMain frm = new frmMain();
        frm.bFirstLookup = bHelpClips;
        frm.Show();
        Application.DoEvents();
        // A dialog that no test answers is closed, so that a fault can't hang the run.
        Timer watchdog = new Timer { Interval = 15000 };
        watchdog.Tick += (s, e) => { watchdog.Stop(); error = new Exception("a dialog was left open"); CloseDialogs(); };
        watchdog.Start();
        try
        {
            test(frm);
        }
        catch (Exception e)
        {
            error = error ?? e;
        }
        finally
        {
            watchdog.Dispose();
            foreach (Timer timer in timers)
                timer.Dispose();
            timers.Clear();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Dispose();
        }
        error = failure ?? error;
        if (error != null)
            ExceptionDispatchInfo.Capture(error).Throw();
    }

    static void CloseDialogs()
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is frmMain)).ToList())
            f.Close();
    }

    /// <summary>Answers the next dialog of type T once it is shown; the newest where several are.</summary>
    public static void OnDialog<T>(Action<T> answer) where T : Form
    {
        Timer timer = new Timer { Interval = 50 };
        timers.Add(timer);
        timer.Tick += (s, e) =>
        {
            T dlg = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && !(f is frmMain) && !(f is FlashPlayer));
            if (dlg == null)
                return;
            timer.Dispose();
            try
            {
                answer(dlg);
            }
            catch (Exception ex)
            {
                failure = ex;
                dlg.Close();
            }
        };
        timer.Start();
    }

    public static T Get<T>(Control parent, string sName) where T : Control
    {
        return (T)parent.Controls.Find(sName, true)[0];
    }

    public static void Click(Control parent, string sName)
    {
        Get<Button>(parent, sName).PerformClick();
        Application.DoEvents();
    }

    public static string[] Lookup(frmMain frm, string sPostcode)
    {
        Get<TextBox>(frm, "txtPostcode").Text = sPostcode;
        Click(frm, "btnLookup");
        return Get<TextBox>(frm, "txtAddress").Lines;
    }
}
