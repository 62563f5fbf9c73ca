/*
 * Pairs a settable name string with a path string; both start null.
 */
using System;

namespace SoldaVel.Mobile.Views.Report
{
    class eDesignFile
    {
        public String Name { get; set; }
        public String Path { get; set; }
    }
}
