/*
 * Reads the solution file given as the only argument and, for each web project it yields, prints
 * the name and URL and the output paths of the Release AnyCPU and x86 configurations, or a dash
 * for a null one.
 */
namespace WebProjects {
    using System;
    using Helpers.VisualStudio;

    // Prints each IIS web project of a Visual Studio solution: its URL and its release output paths.
    public static class Program {

        public static int Main(string[] args) {
            // Any other argument count prints the usage line and exits with code 1.
            if (args.Length != 1) {
                Console.Error.WriteLine("Usage: WebProjects.exe <path of a .sln file>");
                return 1;
            }

            var solution = new Solution();
            solution.Read(args[0]);
            foreach (WebProject webProject in solution.WebProjects) {
                Console.WriteLine("{0}: {1}", webProject.Name, webProject.Uri);
                Console.WriteLine("  Release|AnyCPU: {0}", webProject.ReleaseAnyCpu == null ? "-" : webProject.ReleaseAnyCpu.OutputPath);
                Console.WriteLine("  Release|x86:    {0}", webProject.ReleaseX86 == null ? "-" : webProject.ReleaseX86.OutputPath);
            }
            return 0;
        }

    }
}
