// Stand-in for the separate disc-menu template select program, not the real thing.
// 003 MenuTemplateDll finds it through HKLM Software\Sony Corporation\PELVOVAN VP Common\General
// "TemplateSelectAppPath" (run "TemplateSelect.exe /Register" once, as administrator, to write it) and starts it as
//   TemplateSelect.exe /InputXML="<temp>\input.xml" /OutputXML="<temp>\output.xml" /ParentWnd=<hwnd> /Left=<x> /Top=<y>
// It has no template library: it offers the template named in input.xml (name, IDs, thumbnail) in a small window.
// OK writes output.xml for that template (the elements 003's ParseXMLFile reads) and exits 0; Cancel exits 1;
// an unreadable input.xml exits 6 (the callers' "unexpected end").
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

namespace TemplateSelect
{
    internal static class Program
    {
        private const string REGEDIT_PATH = @"Software\Sony Corporation\PELVOVAN VP Common\General";
        private const string REGEDIT_KEY_NAME = "TemplateSelectAppPath";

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

            string input = Switch(args, "/InputXML=");
            string output = Switch(args, "/OutputXML=");
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(input);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Cannot read the input file: " + e.Message);
                return 6;
            }
            XmlElement root = doc.DocumentElement;

            Form form = new Form();
            form.Text = "Template select (stand-in) - " + Attr(root, "discInformation", "type");
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(Number(Switch(args, "/Left=")), Number(Switch(args, "/Top=")));
            form.ClientSize = new Size(420, 200);
            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.Text = "Template: " + Attr(root, "templateName", "name") + "\r\nTemplate ID: " + Attr(root, "templateID", "ID")
                + "\r\nCategory ID: " + Attr(root, "categoryID", "ID") + "\r\nThumbnail: " + Attr(root, "templateThumbnailPath", "path");
            string thumbnail = Attr(root, "templateThumbnailPath", "path");
            if (File.Exists(thumbnail))
            {
                PictureBox picture = new PictureBox();
                picture.Dock = DockStyle.Right;
                picture.Width = 160;
                picture.SizeMode = PictureBoxSizeMode.Zoom;
                picture.ImageLocation = thumbnail;
                form.Controls.Add(picture);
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
            form.Controls.Add(label);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            form.CancelButton = cancel;

            if (form.ShowDialog() != DialogResult.OK)
            {
                return 1;
            }
            // The chosen template is the one offered: output.xml carries input.xml's template elements.
            doc.Save(output);
            return 0;
        }

        /// <summary>
        /// Value of a "/Name=value" argument, without the quotes the caller puts around paths.
        /// </summary>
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

        private static string Attr(XmlElement root, string element, string attribute)
        {
            XmlElement node = root == null ? null : root[element];
            return node == null ? string.Empty : node.GetAttribute(attribute);
        }

        private static int Number(string text)
        {
            double value;
            return double.TryParse(text, out value) ? (int)value : 0;
        }
    }
}
