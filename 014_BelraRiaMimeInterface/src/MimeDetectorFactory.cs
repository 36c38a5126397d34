using System;
using System.ComponentModel.Composition;

namespace BelraRia.Mime.Interface
{
    public abstract class MimeDetectorFactory : IMimeDetectorFactory
    {
        private bool initialized;

        protected abstract void DoInitialize();

        protected abstract void DoRelease();

        protected abstract IMimeDetector DoCreateDetector();

        public void Initialize()
        {
            if (initialized) throw new InvalidOperationException("Instance already initialized");
            // The flag is set before DoInitialize runs, so if DoInitialize throws, the instance
            // still counts as initialised and a second Initialize call throws.
            initialized = true;
            DoInitialize();
        }

        public IMimeDetector CreateDetector()
        {
            AssureInitialized();
            return DoCreateDetector();
        }

        public void Release()
        {
            // Release does not clear the flag, so CreateDetector still passes the check after
            // Release.
            AssureInitialized();
            DoRelease();
        }

        protected void AssureInitialized()
        {
            if (!initialized) throw new InvalidOperationException("Instance is not initialized");
        }
    }
}
