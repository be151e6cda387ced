/*
 * Builds a list of programs set to run at Windows startup from registry Run-style keys, the common
 * and per-user Startup folders, and Task Scheduler tasks. getAllStartUps calls each reader in a
 * fixed order, and all of them append into the shared Programs list. The registry and folder
 * readers skip entries already in the list. GlobalReg and GlobalDir act as the shared "current
 * key" and "current folder": a reader sets one right before calling fillUpReg or fillUp. Every
 * level swallows exceptions, so a source that fails simply adds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;

namespace StartupPrograms
{
    public class Startups
    {
        /// <summary>
        /// Lives as long as the instance and is never cleared. A second getAllStartUps call appends
        /// to the same list, and task entries, which are added without a duplicate check, would
        /// appear again.
        /// </summary>
        List<string> Programs = new List<string>();
        /// <summary>
        /// Set by each registry reader just before fillUpReg, which closes it in its finally block.
        /// It must be reassigned before every fillUpReg call.
        /// </summary>
        RegistryKey GlobalReg;
        DirectoryInfo GlobalDir;

        /// <summary>
        /// Returns the shared list itself, not a copy. Because each reader catches its own
        /// exceptions, all five readers normally run even when one source fails.
        /// </summary>
        public List<string> getAllStartUps()
        {
            try
            {

                getLoclMachine();
                getCurrentUser();
                getStartUpFolder();
                getWindows32Wow();
                getTaskScheduler();
            }
            catch (Exception)
            {
            }

            return Programs;
        }

        private void getTaskScheduler()
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    getApplications(ts.RootFolder);
                }
            }
            catch (Exception) { }
        }

        private void getApplications(TaskFolder taskFolder)
        {
            try
            {

                // Only tasks directly in the given folder are examined; subfolders are not
                // visited.
                foreach (Microsoft.Win32.TaskScheduler.Task oTask in taskFolder.Tasks)
                {
                    TriggerCollection oTrigger = getTrigger(oTask);
                    bool isStartUp = chkIsStartUp(oTrigger);

                    if (isStartUp)
                    {
                        TaskDefinition oTaskDefinition = oTask.Definition;
                        // Stores the text form of the task's action collection, not a file path,
                        // and does not check for duplicates.
                        Programs.Add(oTask.Definition.Actions.ToString());
                    }



                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns true as soon as one trigger is a logon or boot trigger; the break keeps a later
        /// trigger from resetting the result. A null collection gives false.
        /// </summary>
        private bool chkIsStartUp(TriggerCollection startupTrigger)
        {
            bool isStartup = false;
            try
            {

                if (startupTrigger != null)
                {
                    foreach (Trigger t in startupTrigger)
                    {
                        if (t is LogonTrigger)
                        {

                            isStartup = true;
                            break;
                        }
                        else if (t is BootTrigger)
                        {

                            isStartup = true;

                            break;
                        }
                        else
                        {
                            isStartup = false;
                        }
                    }
                }
            }
            catch (Exception) { }
            return isStartup;
        }

        private TriggerCollection getTrigger(Microsoft.Win32.TaskScheduler.Task t)
        {
            // Stays null for a task with no triggers, which chkIsStartUp then treats as not a
            // startup task.
            TriggerCollection oTriggerCollection = null;
            try
            {
                if (t.Definition.Triggers.Count > 0)
                {
                    oTriggerCollection = t.Definition.Triggers;

                }
            }
            catch (Exception)
            {
            }

            return oTriggerCollection;
        }

        private void getWindows32Wow()
        {
            string path = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Run";
            // OpenSubKey returns null when the key is absent. The ValueCount access then throws
            // into the catch, and the null-conditional Close in finally tolerates the null.
            GlobalReg = Registry.LocalMachine.OpenSubKey(path);

            try
            {

                if (GlobalReg.ValueCount != 0)
                {
                    foreach (string s in GlobalReg.GetValueNames())
                    {
                        string value = GlobalReg.GetValue(s).ToString();
                        if (!Programs.Contains(value))
                            Programs.Add(value);
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                GlobalReg?.Close();
            }
        }

        private void getStartUpFolder()
        {
            readStartup("All Users");
        }

        private void readStartup(string p)
        {
            try
            {
                GlobalReg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", false);
                // If the "Common Startup" value is missing, the "C:\\" default is used, so the
                // files in that folder are listed instead.
                GlobalDir = new DirectoryInfo(GlobalReg.GetValue("Common Startup", "C:\\").ToString());
                GlobalReg.Close();
                fillUp();
                // The Startup folder of the user the process runs as.
                GlobalDir = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Startup));
                fillUp();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds the full path of each file directly in GlobalDir, excluding desktop.ini
        /// case-insensitively. Subdirectories are not searched, and a path already in the list is
        /// skipped.
        /// </summary>
        public void fillUp()
        {
            try
            {
                foreach (FileInfo file in GlobalDir.GetFiles("*.*"))
                {
                    if (!Programs.Contains(file.FullName))
                    {
                        if (!file.Name.Equals("desktop.ini", StringComparison.OrdinalIgnoreCase))
                        {
                            Programs.Add(file.FullName);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void getCurrentUser()
        {
            ReadRegistry("HKEY_CURRENT_USER", "Run");
            ReadRegistry("HKEY_CURRENT_USER", "RunOnce");
        }


        private void getLoclMachine()
        {
            ReadRegistry("HKEY_LOCAL_MACHINE", "Run");
            ReadRegistry("HKEY_LOCAL_MACHINE", "RunOnce");
            ReadRegistry("HKEY_LOCAL_MACHINE", "RunOnceEx");
            ReadRegistry("HKEY_LOCAL_MACHINE", "RunServices");
            ReadRegistry("HKEY_LOCAL_MACHINE", "RunServicesOnce");
        }

        private void ReadRegistry(String machine, String registry)
        {
            try
            {
                String path = @"SOFTWARE\Microsoft\Windows\CurrentVersion\";
                switch (machine)
                {
                    case "HKEY_LOCAL_MACHINE":
                        // Every HKLM call first rereads the Run key before the requested subkey.
                        // fillUpReg's duplicate check keeps those values from being added twice,
                        // including when the requested subkey is Run itself.
                        GlobalReg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", false);
                        fillUpReg();
                        GlobalReg = Registry.LocalMachine.OpenSubKey(path + registry, false);

                        fillUpReg();
                        break;
                    case "HKEY_CURRENT_USER":
                        GlobalReg = Registry.CurrentUser.OpenSubKey(path + registry, false);
                        fillUpReg();
                        break;
                    case "HKEY_CLASSES_ROOT":
                        GlobalReg = Registry.ClassesRoot.OpenSubKey(path + registry, false);
                        break;
                    default:
                        break;
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds the data of each value under GlobalReg as a string, skipping data already in the
        /// list. The finally block always closes the key, so one assignment serves one call.
        /// </summary>
        private void fillUpReg()
        {
            try
            {
                // Throws when GlobalReg is null because the key was missing; the catch turns that
                // into adding nothing.
                if (GlobalReg.ValueCount != 0)
                {
                    foreach (string s in GlobalReg.GetValueNames())
                    {
                        string value = GlobalReg.GetValue(s).ToString();
                        if (!Programs.Contains(value))
                        {
                            if (!Programs.Contains("desktop.ini"))
                            {
                                Programs.Add(value);
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                GlobalReg?.Close();
            }
        }
    }
}
