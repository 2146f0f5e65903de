// Stand-in for TextMesh Pro (namespace TMPro): a text whose changes print one line, the
// dropdown's value and the input validator base class.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        string shown = "";

        public string text
        {
            get => shown;
            set
            {
                if (shown == value) return;
                shown = value;
                Engine.Show(gameObject, "text \"" + value?.Replace("\n", "\\n") + "\"");
            }
        }
    }

    public class TMP_Dropdown : Behaviour
    {
        public int value;
    }

    public abstract class TMP_InputValidator
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
