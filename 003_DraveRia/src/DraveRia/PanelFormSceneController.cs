/*
 * Declares an empty internal class whose only member is a parameterless constructor.
 */
namespace DraveRia
{
    class PanelFormSceneController
    {
        public PanelFormSceneController()
        { }
    }
}
