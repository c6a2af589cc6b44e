/*
 * Declares an ad control contract: a displayable FrameworkElement plus getAd.
 */
using System.Windows;

namespace Norvinex.AdSDK
{
    internal interface INorvinex
    {
        FrameworkElement getControl();
        void getAd();
    }
}
