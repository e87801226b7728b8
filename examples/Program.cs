/*
 * Examples for the TRM controls made for a tabbed host program that is not part of this code
 * base. Each example does the host's part and no more: it creates the real control on a form and
 * loads the files given on the command line.
 *   Examples OPMEditorPlus <job.fbx> [<job2.fbx> ...]   OPM reorganiser (File > Save saves the edits)
 *   Examples ATDEditorPlus <job.atd> [...]              ATD editor (File > Save, Save As, Edit Fiber)
 *   Examples ResultsExplorer <results folder>           results browser dialog
 *   Examples SaveAsDialog <result file>                 Save As dialog for one result
 *   Examples DataDownloadWizard <download folder> [<template> ...]  instrument download wizard
 *   Examples BatchAutoEventParamEditor <trace> [...]   batch auto-event parameters (printed on close)
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Jalvinor.CF.IO.Logic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;
using Jalvinor.TRM.DataSelection;
using Jalvinor.TRM.OPMEdit;
using Jalvinor.Windows;
using Jalvinor.Windows.Controls.ResultsManager;

namespace Jalvinor.Examples
{
    /// <summary>
    /// Picks one example by its first argument and runs it on the rest; each runner shows its
    /// control and returns the process exit code.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            // Every example needs a file or folder after its name, so fewer than two arguments
            // prints usage and exits with 1; this also means FilesOf always gives at least one
            // item for the files[0] uses below.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Examples OPMEditorPlus|ATDEditorPlus|ResultsExplorer|SaveAsDialog|DataDownloadWizard <file or folder> ...");
                return 1;
            }
            // Visual styles are switched on before any control is created, so the example forms
            // are drawn with them.
            Application.EnableVisualStyles();
            switch (args[0])
            {
                case "OPMEditorPlus": return RunOPMEditor(args);
                case "ATDEditorPlus": return RunATDEditor(args);
                case "ResultsExplorer": return RunResultsExplorer(args[1]);
                case "SaveAsDialog": return RunSaveAsDialog(args[1]);
                case "DataDownloadWizard": return DataDownloadWizardExample.Run(args);
                case "BatchAutoEventParamEditor": return BatchAutoEventParamEditorExample.Run(args);
            }
            // Only an example name that matches none of the cases reaches this line.
            Console.Error.WriteLine("unknown example: " + args[0]);
            return 1;
        }

        /// <summary>
        /// Turns each argument after the example name into an absolute path and a FileItem whose
        /// type GetTypeFromFile takes from the file; for ["OPMEditorPlus", "a.fbx", "b.fbx"] it
        /// gives two items, and args[0] is skipped because it names the example.
        /// </summary>
        static List<FileItem> FilesOf(string[] args)
        {
            List<FileItem> list = new List<FileItem>();
            for (int i = 1; i < args.Length; i++)
            {
                string file = Path.GetFullPath(args[i]);
                list.Add(new FileItem(TreeItem.GetTypeFromFile(file), file));
            }
            return list;
        }

        /// <summary>
        /// Builds a 1000 by 720 form with one File menu, handed back through fileMenu so each
        /// runner adds its own commands. The control is added before the menu, so the menu's top
        /// docking is laid out first and the filling control takes only the space below it.
        /// </summary>
        static Form HostForm(string title, Control control, out ToolStripMenuItem fileMenu)
        {
            Form form = new Form();
            form.Text = title;
            form.Size = new Size(1000, 720);
            control.Dock = DockStyle.Fill;
            MenuStrip menu = new MenuStrip();
            fileMenu = new ToolStripMenuItem("File");
            menu.Items.Add(fileMenu);
            form.Controls.Add(control);
            form.Controls.Add(menu);
            form.MainMenuStrip = menu;
            return form;
        }

        /// <summary>
        /// LoadFiles gets every job. The first one is loaded only that way, and each later one is
        /// also opened in the inner editor as an extra source.
        /// </summary>
        static int RunOPMEditor(string[] args)
        {
            OPMEditorPlus editor = new OPMEditorPlus();
            ToolStripMenuItem file;
            Form form = HostForm("OPM Editor", editor, out file);
            file.DropDownItems.Add("Save", null, delegate { editor.SaveFiles(); });
            List<FileItem> files = FilesOf(args);
            editor.LoadFiles(files);
            // The host opened further jobs as extra sources.
            for (int i = 1; i < files.Count; i++)
                editor.Editor.LoadFile(new TreeItem(Path.GetDirectoryName(files[i].FileName), files[i].FileName, string.Empty, files[i].Type));
            // A file picked here is always loaded as an OPM item, whatever its extension.
            editor.Editor.AddSource += delegate
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                    if (dlg.ShowDialog() == DialogResult.OK)
                        editor.Editor.LoadFile(new TreeItem(Path.GetDirectoryName(dlg.FileName), dlg.FileName, string.Empty, ResultsItemType.OPM));
            };
            // Items from the results tree are opened only when they carry OPM data, and any other
            // item is left alone.
            editor.TabChangeRequest += delegate(object sender, TreeItem item, Jalvinor.Windows.Controls.DDOpenType openType)
            {
                if (item.HasOPM) editor.Editor.LoadFile(item);
            };
            // Makes the results tree start in the folder of the first job given.
            editor.Results.ResultsTree.InitialPath = Path.GetDirectoryName(files[0].FileName);
            // Runs once, on the form's first showing, after the jobs are loaded and the handlers
            // are attached.
            form.Shown += delegate { editor.HideResultsSelector(false); };
            Application.Run(form);
            return 0;
        }

        /// <summary>
        /// Builds the ATD editor with a File menu of recent files, Save, Save As and Edit Fiber.
        /// The files from the command line are loaded into the rules selector when the form first
        /// shows.
        /// </summary>
        static int RunATDEditor(string[] args)
        {
            ATDEditorPlus editor = new ATDEditorPlus();
            ToolStripMenuItem file;
            Form form = HostForm("ATD Editor", editor, out file);
            ToolStripMenuItem recent = new ToolStripMenuItem("Recent Files");
            file.DropDownItems.Add(recent);
            MRUToolStripItem mru = new MRUToolStripItem();
            // The recent-files item is set up between BeginInit and EndInit, so its style, menu
            // and storage name all take effect together.
            mru.BeginInit();
            mru.MRUStyle = Jalvinor.Windows.MRUFiles.MRUStyle.Popup;
            mru.MruItem = recent;
            mru.StorageName = "ATDEditor";
            mru.EndInit();
            editor.ATDEd.MRUMenu = mru;
            file.DropDownItems.Add("Save", null, delegate { editor.ATDEd.SaveData(); });
            // Save As offers only .atd files; cancelling the dialog saves nothing.
            file.DropDownItems.Add("Save As...", null, delegate
            {
                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    dlg.Filter = "ATD files (*.atd)|*.atd";
                    if (dlg.ShowDialog() == DialogResult.OK)
                        editor.ATDEd.SaveData(dlg.FileName);
                }
            });
            file.DropDownItems.Add("Edit Fiber...", null, delegate { editor.ATDEd.EditFiberUnderTest(); });
            // As in the OPM example, only items carrying OPM data are handed on, here as their
            // file list to the rules selector.
            editor.TabChangeRequest += delegate(object sender, TreeItem item, Jalvinor.Windows.Controls.DDOpenType openType)
            {
                if (item.HasOPM) editor.ATDEd.LoadRulesSelector(item.Files);
            };
            List<FileItem> files = FilesOf(args);
            editor.Results.ResultsTree.InitialPath = Path.GetDirectoryName(files[0].FileName);
            // Unlike the OPM example, the command-line files are loaded only after the form is
            // shown.
            form.Shown += delegate
            {
                editor.ATDEd.LoadRulesSelector(files);
                editor.HideResultsSelector(false);
            };
            Application.Run(form);
            // The recent-files item was never added to the form's controls, so it is disposed here
            // once the message loop has ended.
            mru.Dispose();
            return 0;
        }

        /// <summary>
        /// Shows the results browser as a modal dialog. It prints the open type and the full name
        /// only when the user confirms with an item selected, and it returns 0 in every case.
        /// </summary>
        static int RunResultsExplorer(string folder)
        {
            using (ResultsExplorer explorer = new ResultsExplorer())
            {
                explorer.Results.InitialPath = Path.GetFullPath(folder);
                if (explorer.ShowDialog() == DialogResult.OK && explorer.SelectedItem != null)
                    Console.WriteLine("{0} {1}", explorer.OpenType, explorer.SelectedItem.FullName);
            }
            return 0;
        }

        /// <summary>
        /// Shows the Save As dialog for one result. Cancelling exits with 0; otherwise SUDS.SaveAs
        /// writes the result, and the exit code is 1 unless that returns OK.
        /// </summary>
        static int RunSaveAsDialog(string file)
        {
            using (SaveAsDialog dialog = new SaveAsDialog(Path.GetFullPath(file), false))
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return 0;
                // The host's part: save the result (with its other wavelengths) where the dialog's name says.
                SUDSResult result = SUDS.SaveAs(Path.GetFullPath(file), dialog.SaveAsLocationData(), false);
                // Prints the SUDS result and the name chosen in the dialog, whether or not the
                // save succeeded.
                Console.WriteLine("{0} {1}", result, dialog.FileName);
                return result == SUDSResult.OK ? 0 : 1;
            }
        }
    }
}
