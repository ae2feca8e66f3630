// Stand-in for PoolBarDll (not the real thing): the real DLL tells whether the separate timeline
// ("pool bar") application, which the timeline material needs, is installed. The stand-in counts it as
// installed when the folder <root>\Programs\PoolBar exists, <root> being the export engine stand-in's
// root (environment variable EXPORTER_ENGINE_ROOT, default <temp>\ExporterEngine).
using System;
using System.IO;

namespace PoolBarDll
{
    public static class PoolBarGenerator
    {
        public static bool IsCanInvokeApplication()
        {
            string root = Environment.GetEnvironmentVariable("EXPORTER_ENGINE_ROOT");
            if (String.IsNullOrEmpty(root))
            {
                root = Path.Combine(Path.GetTempPath(), "ExporterEngine");
            }
            return Directory.Exists(Path.Combine(Path.Combine(root, "Programs"), "PoolBar"));
        }
    }
}
