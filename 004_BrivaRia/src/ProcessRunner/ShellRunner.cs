using System;

#pragma warning disable
namespace ProcessRunner
{
    static class ShellRunner
    {
        /// <summary>
        /// Starts the program with a hidden window. Without waitForOutput it returns null at once
        /// and does not wait for the program or report its result.
        /// </summary>
        public static string RunProcess(string fileName,string arguments,bool waitForOutput = false)
        {
            using System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = fileName;
            process.StartInfo.Arguments = arguments;
            // Shell execution is on only when output is not awaited, because redirected streams
            // are only set up when waitForOutput is true.
            process.StartInfo.UseShellExecute = !waitForOutput;
            // Which property this hidden value sets can't be told; Domain is only read together
            // with a user name (never set here), so no value can break the start.
            process.StartInfo.Domain = StringTable.ConstantsReader.GetString(2057471351<<1^-180025098);
            process.StartInfo.RedirectStandardOutput = waitForOutput;
            process.StartInfo.RedirectStandardError = waitForOutput;
            process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            process.StartInfo.CreateNoWindow = true;
            process.Start();
            if(waitForOutput)
            {
                process.Refresh();
                // Both streams are read to the end, so this call blocks until the program closes
                // them. The error stream is read alongside the output, so a program that fills
                // either one is never left waiting on the other.
                System.Threading.Tasks.Task<string> errorRead = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                string error = errorRead.Result;
                // Output is returned only when the error stream passes this check. Otherwise the
                // error text becomes the exception message.
                if(string.IsNullOrEmpty(error))
                {
                    return output;
                }
                throw new System.Exception(error);
            }
            return null;
        }
        static ShellRunner()
        {
            StringTable.ConstantsReader.Initialize();
        }
    }
}
