/*
 * Wraps the Avc type behind a public API that checks or corrects a video file. The constructor
 * stores an input path, and every public method opens a fresh Avc on that path inside a using
 * block, so it is disposed when the call ends. NeedCorrect and Correct route Avc's progress
 * reports through OnProgress to the caller's progress delegate, which can ask the operation to
 * abort.
 */
using ewvxyFelctZjc1Lw7C;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Dorvirel.AvcCorrector
{
    [LicenseProvider(typeof(e1yFjmzsZ6OU24MT1b.eehc4DcgEHM2foJE6b))]
    public class AvcCorrector
    {
        public delegate void OnProgressDelegate(int value, out bool abort);
        public OnProgressDelegate progress;
        private string inFile;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnProgress(int value, out bool abort)
        {
            // An out parameter must be assigned on every path, so with no handler attached the
            // caller is told to continue.
            abort = false;
            if (progress != null)
                progress(value, out abort);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AvcCorrector(string fileName)
        {
            // LicenseManager.Validate throws LicenseException when no valid license is granted, so
            // construction fails before inFile is set.
            LicenseManager.Validate(typeof (AvcCorrector));
            eqKKLF56bIToE3Sol5.dp();

            inFile = fileName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int MaxProgress()
        {
            // Progress is not hooked here, so this call reports nothing to the delegate.
            using (Avc avc = new Avc(inFile))
                return avc.MaxProgress();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool NeedCorrect(bool forSPI)
        {
            using (Avc avc = new Avc(inFile))
            {
                avc.Progress = OnProgress;
                return avc.NeedCorrect(forSPI);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Correct(string outFileName, bool forSPI)
        {
            using (Avc avc = new Avc(inFile))
            {
                avc.Progress = OnProgress;
                avc.Correct(outFileName, forSPI);
            }
        }
    }
}
