/*
 * Reports whether code runs inside a visual designer, working it out once and keeping the answer
 * in a static nullable field for later calls. It first asks LicenseManager for design-time usage,
 * then matches the lowercased current process name against designer host names. Any exception in
 * either check is swallowed, and the result falls through to false.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace BasicControls {
    public static class DesignModeHelper {
        /// <summary>
        /// Null means detection has not run yet.
        /// </summary>
        private static bool? _bIsDesignMode;
        public static bool IsDesignMode() {
            if(_bIsDesignMode!=null) {
                return _bIsDesignMode.Value;
            }
            _bIsDesignMode=DetectDesignMode();
            return _bIsDesignMode.Value;
        }
        private static bool DetectDesignMode() {
            try {
                if(LicenseManager.UsageMode==LicenseUsageMode.Designtime) {
                    return true;
                }
            } catch {
            }
            try {
                var sProcess=Process.GetCurrentProcess().ProcessName;
                // These are substring matches, so any process whose name merely contains one of
                // these words counts as a designer.
                if(!string.IsNullOrEmpty(sProcess)) {
                    sProcess=sProcess.ToLowerInvariant();
                    if(sProcess.Contains("devenv")) return true;          // Visual Studio
                    if(sProcess.Contains("xdesproc")) return true;        // WPF Designer Host
                    if(sProcess.Contains("designtoolsserver")) return true;
                    if(sProcess.Contains("wpfsurface")) return true;
                    if(sProcess.Contains("blend")) return true;
                }
            } catch {
            }
            return false;
        }
    }
}
