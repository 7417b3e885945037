/*
 * Base class for the dispose pattern: Dispose() passes true and the finalizer passes false to an
 * overridable Dispose(bool).
 */
using System;

namespace dalraRa.BAAddBusinessListings {
    abstract class Disposable : IDisposable {
        public void Dispose() {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing) {
        }

        ~Disposable() {
            Dispose(false);
        }
    }
}
