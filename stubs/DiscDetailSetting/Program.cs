// Stand-in for the separate disc detail setting program, not the real thing.
// 004 DiscDetailSettingDLL finds it through HKLM Software\Sony Corporation\PELVOVAN VP Common\General
// "DiscDetailSettingAppPath" (run "DiscDetailSetting.exe /Register" once, as administrator, to write it) and starts it as
//   DiscDetailSetting.exe /DiscFormat=<1|7|4|2> /Mode="AutoMode"|"CommonMode" /ParentWnd=<hwnd> /Left=<x> /Top=<y>
// It shows the disc settings 004 reads back (same key, under HKEY_CURRENT_USER, defaults from HKEY_LOCAL_MACHINE)
// in a small window. OK saves them under HKEY_CURRENT_USER and exits 0; Cancel saves nothing and exits 1.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DiscDetailSetting
{
    internal static class Program
    {
        private const string REGEDIT_PATH = @"Software\Sony Corporation\PELVOVAN VP Common\General";
        private const string REGEDIT_KEY_NAME = "DiscDetailSettingAppPath";
        private static readonly string[] Settings = { "VideoMode", "SaveSourceFile", "UseCut", "ChapterTime", "FirstDay",
            "UseSubtitle", "FirstPlay", "MakeMethod", "RepairVideo", "RepairAudio" };

        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "/Register")
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(REGEDIT_PATH))
                {
                    key.SetValue(REGEDIT_KEY_NAME, Application.ExecutablePath);
                }
                return 0;
            }

            Form form = new Form();
            form.Text = "Disc detail setting (stand-in) - disc format " + Switch(args, "/DiscFormat=") + ", " + Switch(args, "/Mode=");
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(Number(Switch(args, "/Left=")), Number(Switch(args, "/Top=")));
            form.ClientSize = new Size(360, 30 + 26 * Settings.Length + 36);
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 2;
            TextBox[] boxes = new TextBox[Settings.Length];
            for (int i = 0; i < Settings.Length; i++)
            {
                Label label = new Label();
                label.Text = Settings[i];
                label.AutoSize = true;
                boxes[i] = new TextBox();
                boxes[i].Width = 160;
                boxes[i].Text = Read(Settings[i]);
                table.Controls.Add(label, 0, i);
                table.Controls.Add(boxes[i], 1, i);
            }
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 36;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            form.Controls.Add(table);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            form.CancelButton = cancel;

            if (form.ShowDialog() != DialogResult.OK)
            {
                return 1;
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REGEDIT_PATH))
            {
                for (int i = 0; i < Settings.Length; i++)
                {
                    key.SetValue(Settings[i], boxes[i].Text);
                }
            }
            return 0;
        }

        private static string Read(string name)
        {
            foreach (RegistryKey root in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (RegistryKey key = root.OpenSubKey(REGEDIT_PATH))
                {
                    object value = key == null ? null : key.GetValue(name);
                    if (value != null)
                    {
                        return value.ToString();
                    }
                }
            }
            return string.Empty;
        }

        private static string Switch(string[] args, string name)
        {
            foreach (string arg in args)
            {
                if (arg.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                {
                    return arg.Substring(name.Length).Trim('"', ' ');
                }
            }
            return string.Empty;
        }

        private static int Number(string text)
        {
            double value;
            return double.TryParse(text, out value) ? (int)value : 0;
        }
    }
}
