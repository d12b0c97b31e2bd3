/*
 * Declares an internal class that has no fields, methods or other members.
 */
using System.Windows;
namespace DraveRia
{
    class NewAdminControlPanelSceneController
    {
      
    }
}
