// Stand-in for the runtime's ngen.exe (the .NET Framework's Native Image Generator), which Mono
// does not have. It answers only the command lines that NGenStep gives. Its "native images" are
// lines of ngen.cache beside itself: the root assembly's path, a tab, the image's assembly name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

static class NGen
{
    static int Main(string[] args)
    {
        var cache = Path.Combine(Path.GetDirectoryName(typeof(NGen).Assembly.Location), "ngen.cache");
        var images = File.Exists(cache) ? File.ReadAllLines(cache).Select(line => line.Split('\t')).ToList() : new List<string[]>();

        if (args.Length == 1 && args[0] == "update")
        {
            foreach (var image in images)
                Console.WriteLine("Compiling assembly {0} ...", image[1]);
            return 0;
        }

        // Unlike ngen.exe, which takes many more actions and options and does not require
        // /verbose, this stub rejects every other command line.
        if (args.Length != 3 || (args[0] != "install" && args[0] != "uninstall") || args[2] != "/verbose")
        {
            Console.WriteLine("Usage: ngen install \"<assembly>\" /verbose | ngen uninstall \"<assembly>\" /verbose | ngen update");
            return 1;
        }

        var root = Path.GetFullPath(args[1]);
        var installed = images.Where(image => image[0] == root).ToList();
        images.RemoveAll(image => image[0] == root);

        if (args[0] == "install")
        {
            Assembly assembly;
            try
            {
                assembly = Assembly.LoadFrom(root);
            }
            catch (Exception e) when (e is IOException || e is BadImageFormatException)
            {
                Console.Error.WriteLine("Error: {0} is not an assembly: {1}", root, e.Message);
                return 1;
            }

            Console.WriteLine("Installing assembly {0}", root);
            // Unlike ngen.exe, nothing is compiled here: each name is only written to the cache
            // file.
            foreach (var name in new[] { assembly.GetName() }.Concat(assembly.GetReferencedAssemblies()))
            {
                Console.WriteLine("Compiling assembly {0} ...", name.FullName);
                images.Add(new[] { root, name.FullName });
            }
        }
        else
        {
            Console.WriteLine("Uninstalling assembly {0}", root);
            foreach (var image in installed)
                Console.WriteLine("Deleting native image {0}", image[1]);
            if (installed.Count == 0)
                Console.WriteLine("No native images are installed for {0}", root);
        }

        File.WriteAllLines(cache, images.Select(image => string.Join("\t", image)));
        return 0;
    }
}
