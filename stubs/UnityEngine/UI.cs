// Stand-in for UnityEngine.UI: a text holds its string.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
