/*
 * Base factory that enforces an initialize, use, release lifecycle with one flag and hands each
 * step to an abstract hook; creating or releasing before Initialize throws, and so does a second
 * Initialize until Release clears the flag.
 */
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
            DoInitialize();
            // Set only after DoInitialize returns, so a hook that throws leaves the factory
            // uninitialized and Initialize can be retried.
            initialized = true;
        }

        public IMimeDetector CreateDetector()
        {
            AssureInitialized();
            return DoCreateDetector();
        }

        public void Release()
        {
            AssureInitialized();
            DoRelease();
            initialized = false;
        }

        protected void AssureInitialized()
        {
            if (!initialized) throw new InvalidOperationException("Instance is not initialized");
        }
    }
}
