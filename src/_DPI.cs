/*
 * Launches the first .exe found in the dat folder beside this launcher with the high-DPI-aware
 * compatibility layer, then removes that setting. It writes a per-user AppCompatFlags Layers value
 * named by the executable's full path, starts the program, waits for it to exit, and deletes the
 * value. Each failure shows an error dialog.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Forms;

class main
{
    static void Err(string s)
    {
        MessageBox.Show(s, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    static void Main()
    {
        var launcherPath = Assembly.GetEntryAssembly().Location;
        var launcherDir = Path.GetDirectoryName(launcherPath);
        // This default survives only when dat exists but holds no .exe; with several, GetFiles
        // order decides which runs.
        var targetPath = Path.Combine(launcherDir, "dat", "何か.exe");

        try
        {
            var files = Directory.GetFiles(Path.Combine(launcherDir, "dat"));
            foreach (var file in files)
            {
                if (Path.GetExtension(file).ToLower() == ".exe")
                {
                    targetPath = file;
                    break;
                }
            }
        }
        catch (Exception)
        {
            Err("datディレクトリが見つかりませんでした。");
            return;
        }

        var keyName = @"Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers";

        // add
        try
        {
            var key = Registry.CurrentUser.OpenSubKey(keyName, true);
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(keyName);
            }
            // The value name is the full path, so the layer applies only to this exact file.
            key.SetValue(targetPath, "~ HIGHDPIAWARE");
            key.Close();
        }
        catch (Exception e)
        {
            Err("何かエラーが発生しました。開発者に問い合わせて下さい。\n" + e.ToString());
            return;
        }
        
        // run
        Process p;
        try
        {
            p = Process.Start(targetPath);
            // Blocking here keeps the value set until the program exits.
            p.WaitForExit();
        }
        catch (Exception)
        {
            Err("'"+targetPath+"' が見つかりませんでした。");
            return;
        }

        // delete
        try
        {
            var key = Registry.CurrentUser.OpenSubKey(keyName, true);
            // Passing false means an already missing value raises no exception.
            key.DeleteValue(targetPath, false);
            key.Close();
        }
        catch (Exception e)
        {
            Err("何かエラーが発生しました。開発者に問い合わせてください\n" + e.ToString());
        }
    }
}
