/*
 * Flag values that combine with bitwise OR; for example, PortraitUp | LandscapeLeft is 5. Portrait
 * and PortraitUpsideDown are aliases of the two portrait flags.
 */
using System;

namespace App.Platform
{
    [Flags]
    public enum InterfaceOrientations
    {
        PortraitUp = 1,
        PortraitDown = 2,
        LandscapeLeft = 4,
        LandscapeRight = 8,
        Portrait = PortraitUp,
        PortraitUpsideDown = PortraitDown
    }
}
