/*
 * Loads the Main scene as soon as this object starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene("Main");
    }

    IEnumerator CoDelay()
    {
        yield return new WaitForSeconds(0.1f);
        SceneManager.LoadScene("Main");
    }
}
