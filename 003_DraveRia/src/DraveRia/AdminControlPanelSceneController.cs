/*
 * Declares an internal class with no members, so it holds no state and has no behavior.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using System.Resources;

namespace DraveRia
{
    class AdminControlPanelSceneController
    {
    }
}
