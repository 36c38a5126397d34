/*
 * MEF factory contract that InheritedExport exports for every implementer; callers initialize,
 * create detectors, then release.
 */
using System.ComponentModel.Composition;

namespace BelraRia.Mime.Interface
{
    [InheritedExport(typeof(IMimeDetectorFactory))]
    public interface IMimeDetectorFactory
    {
        void Initialize();
        IMimeDetector CreateDetector();
        void Release();
    }
}
