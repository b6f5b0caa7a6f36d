/*
 * Exposes one method that quits the application via Application.Quit.
 */
using UnityEngine;

public class MultiPorpuseManager : MonoBehaviour
{
    public void QuitGame()
    {
        Application.Quit();
    }
}
