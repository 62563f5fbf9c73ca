/*
 * Base class implementing IDisposable with an empty, overridable Dispose for subclasses.
 */
using System;

namespace SoldaVel.Mobile.Helper
{
    public class WorkerBase : IDisposable
    {
        public virtual void Dispose()
        {
        }
    }
}
