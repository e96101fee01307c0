/*
 * Lists ready CD-ROM drives, reads the first 32768 bytes of a stream into an IPBin, and privately
 * makes a path read-only by writing a sudo chmod script, running it under bash and feeding it a
 * password.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace SegaSaturnPatcher
{
    public class CDTools
    {
        public static List<DriveInfo> Drives => DriveInfo.GetDrives().Where(d => d.IsReady && (d.DriveType == DriveType.CDRom)).ToList();

        public static IPBin ExtractIPBin(Stream stream)
        {
            // Rewinds first, so the result comes from the start of the stream whatever was read
            // before.
            stream.Position = 0;
            return new IPBin(stream.ReadBytes(32768));
        }

        private static void AdminAccess(string path, IOSMethods methods)
        {
            methods.EnablePassword = true;
            string password = methods.GetPassword();
            string script = Path.Combine(Directory.GetCurrentDirectory(), "script.sh");
            if (File.Exists(script))
            {
                // Clears attributes such as read-only so a leftover script can be deleted.
                File.SetAttributes(script, FileAttributes.Normal);
                File.Delete(script);
            }
            // Wraps the path in single quotes and turns each embedded quote into '\'' so bash sees
            // one literal argument: a'b becomes 'a'\''b', and null becomes ''.
            string quotedPath = "'" + (path ?? string.Empty).Replace("'", "'\\''") + "'";
            File.WriteAllText(script, "sudo -S chmod 444 " + quotedPath + "\n");
            using (Process process = new Process())
            {
                process.StartInfo = new ProcessStartInfo()
                {
                    FileName = "/bin/bash",
                    Arguments = script,
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true
                   
                };
                process.Start();
                process.StandardInput.WriteLine(password);
                process.StandardInput.WriteLine(password);
                process.StandardInput.WriteLine(password);
                process.StandardInput.WriteLine(password);
                string line;
                // Output is read to its end before WaitForExit so a full output pipe cannot stall
                // the child process.
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    Console.WriteLine(line);
                }
                process.WaitForExit();
            }
            File.SetAttributes(script, FileAttributes.Normal);
            File.Delete(script);
        }
    }
}
