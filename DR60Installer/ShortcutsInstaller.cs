/*
 * Creates and removes shortcuts to the configurator executable during a setup run. Install
 * requires the ALLUSERS, DESKTOP_SHORTCUT and START_MENU_FOLDER parameters and treats each
 * non-empty value as on. It then writes a .lnk file to the desktop, to a Start Menu subfolder
 * named after the shortcut, or to both, choosing all-users or per-user locations. Uninstall and
 * Rollback share DeleteShortcuts, which tries every desktop and Start Menu location whatever the
 * install options were. A failure on one .lnk file is shown in a message box and does not stop the
 * run.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;
using IWshRuntimeLibrary;
 
namespace DR60Installer
{
    /// <summary>
    /// RunInstaller(true) lets installer tools find this class and call its Install, Uninstall and
    /// Rollback overrides.
    /// </summary>
    [RunInstaller(true)]
    public class ShortcutsInstaller : System.Configuration.Install.Installer
    {
        string location;
 
        /// <summary>
        /// The per-user Start Menu path plus a subfolder named ShortcutName; the .lnk file goes
        /// inside it, so its full path ends in ShortcutName\ShortcutName.lnk.
        /// </summary>
        private string StartMenuFolder
        {
            get
            {
                return System.Environment.GetFolderPath(Environment.SpecialFolder.StartMenu)
                    + "\\" + ShortcutName;
            }
        }
 
        /// <summary>
        /// Same layout as StartMenuFolder, but under the all-users Start Menu.
        /// </summary>
        private string CommonStartMenuFolder
        {
            get
            {
                return System.Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu)
                    + "\\" + ShortcutName;
            }
        }
 
        private string ShortcutTarget
        {
            get
            {
                Assembly a = Assembly.GetExecutingAssembly();
                FileInfo info = new FileInfo(a.Location);
                // Goes one directory above the folder holding this assembly; for example, an
                // assembly at X:\App\Setup\Installer.dll gives X:\App\DR60 Configurator.exe.
                return info.Directory.Parent.FullName + "\\" + ShortcutName + ".exe" ;
            }
        }
 
        private string ShortcutName
        {
            get { return "DR60 Configurator"; }
        }
 
        private string ShortcutDescription
        {
            get { return "Launch " + ShortcutName ; }
        }
 
        public override void Install(IDictionary savedState)
        {
            base.Install(savedState);
 
            // All three parameters must be present even when empty; a missing one throws before
            // any shortcut is made.
            if (!Context.Parameters.ContainsKey("ALLUSERS"))
            {
                throw new Exception(string.Format("The {0} parameter has not been provided for the {1} class.", "ALLUSERS", this.GetType()));
            }
 
            if (!Context.Parameters.ContainsKey("DESKTOP_SHORTCUT"))
            {
                throw new Exception(string.Format("The {0} parameter has not been provided for the {1} class.", "DESKTOP_SHORTCUT", this.GetType()));
            }
 
            if (!Context.Parameters.ContainsKey("START_MENU_FOLDER"))
            {
                throw new Exception(string.Format("The {0} parameter has not been provided for the {1} class.", "START_MENU_FOLDER", this.GetType()));
            }
 
            // The value is only tested for emptiness, so any non-empty string, including "0",
            // turns the option on.
            bool allUsers = Context.Parameters["ALLUSERS"] != string.Empty;
            bool desktopShortcut = Context.Parameters["DESKTOP_SHORTCUT"] != string.Empty;
            bool startMenuFolder = Context.Parameters["START_MENU_FOLDER"] != string.Empty;
 
            // Create shortcut on the desktop.
            if (desktopShortcut)
            {
                string desktopFolder = null;
                if (allUsers)
                {
                    // The shell object is created late-bound from its CLSID; any failure leaves
                    // desktopFolder null, so the per-user desktop below is used instead.
                    try
                    {
                        dynamic shell = Activator.CreateInstance(
                            Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
                        object allUsersDesktop = "AllUsersDesktop";
                        desktopFolder = shell.SpecialFolders.Item(
                            ref allUsersDesktop).ToString();
                    }
                    catch { }
                }
                if (desktopFolder == null)
                {
                    desktopFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                }
                CreateShortcut(desktopFolder, ShortcutName, ShortcutTarget, ShortcutDescription);
            }
 
            // Create shortcut folder and shortcut in the Start Menu
            if (startMenuFolder)
            {
                string menuFolder = allUsers ? CommonStartMenuFolder : StartMenuFolder;
                // The shortcut lives in its own Start Menu subfolder, which may not exist yet on a
                // first install.
                if (!Directory.Exists(menuFolder))
                {
                    Directory.CreateDirectory(menuFolder);
                }
                CreateShortcut(menuFolder, ShortcutName, ShortcutTarget, ShortcutDescription);
            }
        }
 
        public override void Uninstall(IDictionary savedState)
        {
            // Shortcuts are removed after base processing, whichever options Install used.
            base.Uninstall(savedState);
            DeleteShortcuts();
        }
 
        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
            DeleteShortcuts();
        }
 
        /// <param name="target">The path to the target location.</param>
        private void CreateShortcut(string folder, string name, string target, string description)
        {
            // file is built before the try so the error message can name it.
            string file = Path.Combine(folder, name + ".lnk");
            try
            {
                dynamic shell = Activator.CreateInstance(
                    Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
                // The variable is dynamic, so the property sets and Save below are bound at run
                // time.
                dynamic shortcut = (IWshShortcut)shell.CreateShortcut(file);
                shortcut.TargetPath = target;
                // The working directory is the target's own folder, e.g. X:\App for X:\App\DR60
                // Configurator.exe.
                shortcut.WorkingDirectory = Path.GetDirectoryName(target);
                shortcut.Description = description;
                shortcut.Save();
            }
            catch (Exception ex)
            {
                // The error is shown and swallowed, so a failed shortcut does not abort Install.
                MessageBox.Show(string.Format("The shortcut \"{0}\" could not be created.\n\n{1}", file, ex.ToString()), "Create Shortcut", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
 
        private void DeleteShortcuts()
        {
            try
            {
                dynamic shell = Activator.CreateInstance(
                    Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")));
                // The all-users desktop lookup sits in its own try, so a shell failure skips only
                // that location and the per-user deletions still run.
                object allUsersDesktop = "AllUsersDesktop";
                string desktopFolder = shell.SpecialFolders.Item(
                    ref allUsersDesktop).ToString();
                DeleteShortcut(desktopFolder, ShortcutName);
            }
            catch { }
 
            // Delete user's desktop shortcut.
            DeleteShortcut(System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), ShortcutName);
 
            // Delete user's start menu shortcut.
            DeleteShortcut(StartMenuFolder, ShortcutName);
 
            // Delete shortcut folder
            if (Directory.Exists(StartMenuFolder) && Directory.GetFiles(StartMenuFolder).Length == 0)
            {
                // GetFiles counts only top-level files, so the folder is kept while other files
                // remain; recursive true also removes any subdirectories with it.
                Directory.Delete(StartMenuFolder, true);
            }
 
            // Delete all-users start menu shortcut and folder.
            DeleteShortcut(CommonStartMenuFolder, ShortcutName);
            if (Directory.Exists(CommonStartMenuFolder) && Directory.GetFiles(CommonStartMenuFolder).Length == 0)
            {
                Directory.Delete(CommonStartMenuFolder, true);
            }
        }
 
        private void DeleteShortcut(string folder, string name)
        {
            string file = Path.Combine(folder, name + ".lnk");
            FileInfo info = new FileInfo(file);
            // A missing file is skipped silently; a failed delete is only reported, so the
            // remaining locations are still tried.
            if (info.Exists)
            {
                try
                {
                    info.Delete();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("The shortcut \"{0}\" could not be deleted.\n\n{1}", file, ex.ToString()), "Delete Shortcut", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }
    }
}
