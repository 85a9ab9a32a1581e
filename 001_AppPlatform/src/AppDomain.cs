/*
 * Finds the loaded assemblies that belong to the app and fixes the order in which they are
 * searched. It checks a priority list of name patterns against every assembly in the current
 * process. The matches are collected in pattern order, and the main ones are exposed as named
 * properties. Each pattern contributes at most one assembly, so a missing one simply leaves a gap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace App.Platform {
    public class AppDomain {
        /// <summary>
        /// Ordered by pattern priority rather than load order, and holds only assemblies that
        /// matched some pattern.
        /// </summary>
        public IEnumerable<Assembly> AppAssemblies { get; private set; }
        public Assembly AppPlatformAssembly { get; private set; }
        public Assembly BaseAssembly { get; private set; }
        public Assembly AppAssembly { get; private set; }
        public Assembly RuntimeAppAssembly { get; private set; }

        /// <summary>
        /// The fallback runs after ordering and only changes BaseAssembly; AppAssemblies keeps
        /// whatever was found.
        /// </summary>
        public AppDomain() {
            OrderAssemblies();

            // Use AppAssembly if no base assembly is present
            if (BaseAssembly == null)
                BaseAssembly = AppAssembly;
        }

        private void OrderAssemblies() {
            // Each pattern ends with a comma because FullName reads "Name, Version=...", so the
            // comma pins the simple name. The (?!Base) lookahead stops "Member.Base," from also
            // counting as the app assembly, and \w+ cannot cross a dot, so "Member.Foo.iOS," only
            // matches the platform pattern.
            var assemblyMaskPriority = new[] {
                @"^App\.Platform,",
                @"^App\.Platform.(iOS|Droid),",
                @"^(Member|Pro)\.Base,",
                @"^(Member|Pro)\.Base\.(iOS|Android),",
                @"^(Member|Pro)\.(?!Base)\w+,",
                @"^(Member|Pro)\.(?!Base)\w+\.(iOS|Android),",
                @"^Brasalia\.Core,"
            };


            var orderedAssemblies = new List<Assembly>();
            for (var pi = 0; pi < assemblyMaskPriority.Length; pi++) {
                var pattern = assemblyMaskPriority[pi];
                var found = System.AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(x => Regex.IsMatch(x.FullName, pattern));
                if (found != null) {
                    orderedAssemblies.Add(found);
                    // Patterns 1, 3 and 6 only add to the ordered list and get no property of
                    // their own.
                    switch (pi) {
                        case 0:
                            AppPlatformAssembly = found;
                            break;
                        case 2:
                            BaseAssembly = found;
                            break;
                        case 4:
                            AppAssembly = found;
                            break;
                        // Runtime App Assembly is the iOS or Android part of AppAssembly
                        case 5:
                            RuntimeAppAssembly = found;
                            break;
                    }
                }
            }

            AppAssemblies = orderedAssemblies;
        }
    }
}
