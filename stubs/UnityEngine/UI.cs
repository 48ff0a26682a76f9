// A plain stand-in for the engine's UI: a text that prints itself when it changes, and a slider.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        private string shown = "";

        public string text
        {
            get { return shown; }
            set
            {
                if (value != shown && gameObject.activeInHierarchy)
                {
                    Host.Print("[" + name + "] " + value);
                }
                shown = value;
            }
        }
    }

    // Value stays between 0 and maxValue, also when maxValue shrinks.
    public class Slider : MonoBehaviour
    {
        private float max = 1;
        private float current;
        public float minValue => 0;

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                this.value = current;
            }
        }

        public float value
        {
            get { return current; }
            set { current = System.Math.Clamp(value, minValue, max); }
        }
    }
}
