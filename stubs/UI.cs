// Stand-in for the engine's UI, TextMeshPro and scene management: not the engine, only the members
// that src/ calls. Nothing is drawn; a press on a button is the host's (example/) to make.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float value;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>progress reaches 1 when the load is done.</summary>
    public class AsyncOperation
    {
        public float progress { get; internal set; }
    }

    /// <summary>A load asked for here happens at the end of the frame: every scene object is destroyed, then the scene is built.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.RequestLoad(Engine.SceneIndex(sceneName));
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.RequestLoad(sceneBuildIndex);
        }
    }
}
