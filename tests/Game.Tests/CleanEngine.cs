/*
 * Reset points resources at the source tree and saved files at a new temporary folder, then clears
 * saved preferences. After that it loads an empty scene whose builder adds nothing and destroys
 * each remaining root object.
 */
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Brings the engine stand-in back to an empty scene with no objects and no saved values.
/// </summary>
internal static class CleanEngine
{
    private static string SourceResources([CallerFilePath] string here = "")
    {
        // Takes the compile-time path of this file, goes two folders up, then into src/Resources.
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "..", "src", "Resources"));
    }

    public static void Reset()
    {
        Resources.RootPath = SourceResources();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-tests-").FullName;
        PlayerPrefs.DeleteAll();

        SceneManager.SceneBuilder = name => { };
        SceneManager.LoadScene("Empty");
        PlayerLoop.RunFrame();

        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            if (go && go.transform.parent == null)
                Object.DestroyImmediate(go);
        PlayerLoop.RunFrame();
    }
}
