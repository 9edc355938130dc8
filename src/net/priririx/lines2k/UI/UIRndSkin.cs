/*
 * An empty UIWindow subclass that adds no behaviour of its own.
 */
using UnityEngine;

namespace net.priririx.lines2k.UI
{
    public class UIRndSkin : UIWindow
    {
        
    }
}
