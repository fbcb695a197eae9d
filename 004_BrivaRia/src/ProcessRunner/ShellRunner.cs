/*
 * Runs an external program with a hidden window and, when asked, collects what it prints.
 * RunProcess sets up the process object through helper calls and then hands it on. Only when
 * waitForOutput is true does it read the output and error streams. Otherwise it returns null at
 * once.
 */
using System;

#pragma warning disable
namespace ProcessRunner
{
    static class ShellRunner
    {
        /// <summary>
        /// waitForOutput is passed straight to two flags below and negated for a third, so the two
        /// modes set opposite values there.
        /// </summary>
        public static string RunProcess(string fileName,string arguments,bool waitForOutput = false)
        {
            using System.Diagnostics.Process process = new System.Diagnostics.Process();
            StreamWriterHelper.QbnB6MLfNO(b2MaY8v3q0NeF0wx2OX.QbnB6MLfNO(process,b2MaY8v3q0NeF0wx2OX.g6ovmccb33),fileName,StreamWriterHelper.c786F24o9P);
            StreamWriterHelper.QbnB6MLfNO(b2MaY8v3q0NeF0wx2OX.QbnB6MLfNO(process,b2MaY8v3q0NeF0wx2OX.g6ovmccb33),arguments,StreamWriterHelper.x1m6COvbVe);
            BooleanPropertySetter.QbnB6MLfNO(b2MaY8v3q0NeF0wx2OX.QbnB6MLfNO(process,b2MaY8v3q0NeF0wx2OX.g6ovmccb33),!waitForOutput,BooleanPropertySetter.Pn36oUpYo4);
            StreamWriterHelper.QbnB6MLfNO(b2MaY8v3q0NeF0wx2OX.QbnB6MLfNO(process,b2MaY8v3q0NeF0wx2OX.g6ovmccb33),StringTable.ConstantsReader.dDVs8AaecH(2057471351<<1^-180025098),StreamWriterHelper.HEN6cUketB);
            BooleanPropertySetter.QbnB6MLfNO(b2MaY8v3q0NeF0wx2OX.QbnB6MLfNO(process,b2MaY8v3q0NeF0wx2OX.g6ovmccb33),waitForOutput,BooleanPropertySetter.nIl6ggiFnE);
            BooleanPropertySetter.QbnB6MLfNO(b2MaY8v3q0NeF0wx2OX.QbnB6MLfNO(process,b2MaY8v3q0NeF0wx2OX.g6ovmccb33),waitForOutput,BooleanPropertySetter.Ouw6EJtOJS);
            // The window style is Hidden in both modes.
            M246Nx6GcODO51Zcow6.QbnB6MLfNO(b2MaY8v3q0NeF0wx2OX.QbnB6MLfNO(process,b2MaY8v3q0NeF0wx2OX.g6ovmccb33),System.Diagnostics.ProcessWindowStyle.Hidden,M246Nx6GcODO51Zcow6.fuP6sl0Is5);
            BooleanPropertySetter.QbnB6MLfNO(b2MaY8v3q0NeF0wx2OX.QbnB6MLfNO(process,b2MaY8v3q0NeF0wx2OX.g6ovmccb33),true,BooleanPropertySetter.vMR6Vl8tsU);
            DirectoryChecks.QbnB6MLfNO(process,DirectoryChecks.ced6BK6wXc);
            if(waitForOutput)
            {
                ControlPropertyApplier.QbnB6MLfNO(process,ControlPropertyApplier.KY76vkbsvT);
                // Both streams are read to the end, so this call blocks until the program closes
                // them. The error stream is read alongside the output, so a program that fills
                // either one is never left waiting on the other.
                System.Threading.Tasks.Task<string> errorRead = Ij7hPk66xp8mPTJbkbL.QbnB6MLfNO(process,Ij7hPk66xp8mPTJbkbL.UfO6Ao6Q7X).ReadToEndAsync();
                string output = ExceptionFormatter.QbnB6MLfNO(Ij7hPk66xp8mPTJbkbL.QbnB6MLfNO(process,Ij7hPk66xp8mPTJbkbL.PGR6IEMV0h),ExceptionFormatter.YAt6yTJrIk);
                // Result waits for the error read started above; a fault in that read surfaces
                // here wrapped in an AggregateException.
                string error = errorRead.Result;
                // Only when this check on the error text passes is the output returned; otherwise
                // the error text becomes the exception message and the output is dropped.
                if(FileQuery.QbnB6MLfNO(error,FileQuery.a6i6fkmQXm))
                {
                    return output;
                }
                throw new System.Exception(error);
            }
            // In the non-waiting mode nothing is read, and the caller gets null rather than empty
            // text.
            return null;
        }
        /// <summary>
        /// Runs once before the class is first used, so the string table is ready before RunProcess
        /// reads a string from it.
        /// </summary>
        static ShellRunner()
        {
            StringTable.ConstantsReader.meDsnR4cCQ();
        }
    }
}
