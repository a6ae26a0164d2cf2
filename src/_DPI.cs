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
        var path1 = Assembly.GetEntryAssembly().Location;
        var path2 = Path.GetDirectoryName(path1);
        var path3 = Path.Combine(path2, "dat", "何か.exe");

        try
        {
            var files = Directory.GetFiles(Path.Combine(path2, "dat"));
            foreach (var i in files)
            {
                if (Path.GetExtension(i).ToLower() == ".exe")
                {
                    path3 = i;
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
            key.SetValue(path3, "~ HIGHDPIAWARE");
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
            p = Process.Start(path3);
            p.WaitForExit();
        }
        catch(Exception e)
        {
            Err("'"+path3+"' が見つかりませんでした。");
            return;
        }

        // delete
        try
        {
            var key = Registry.CurrentUser.OpenSubKey(keyName, true);
            key.DeleteValue(path3, false);
            key.Close();
        }
        catch (Exception e)
        {
            Err("何かエラーが発生しました。開発者に問い合わせてください\n" + e.ToString());
        }
    }
}
