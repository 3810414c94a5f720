/*
 * Declares the delegate type that reports progress as a double.
 */
using LibDownInstall;
using LibGlobal;
using LibPNPDetect;
using LibUpdateList;
using System.Windows.Forms;

namespace LibUpdateList
{
    public delegate void UPListProgressEventHandler(double status);
}
