/*
 * Editor tool that saves a camera's view as a 1920x1080 PNG. Ticking oneShoot in the inspector
 * makes the next Update, which also runs in edit mode, clear the flag and call OnTake. OnTake
 * renders the camera into a temporary RenderTexture, copies it into a Texture2D and writes the
 * file under filePath.
 */
using System.IO;
using UnityEngine;

[ExecuteInEditMode]
public class ByCodecScreenShoot : MonoBehaviour {

    public Camera myCamera;
    public string filePath;
    public bool oneShoot;

    private RenderTexture renderTexture;
    public bool isTransparent;

    private int resWidthN = 1920;
    private int resHeightN = 1080;

    private int count = 0;

    private void OnEnable() 
    {
    }
    private void Update() 
    {
        if(oneShoot)
        {
            oneShoot = false;
            // Names run screen_0, screen_1 and so on, with count starting at 0 in each new
            // instance, so an existing file of the same name is overwritten.
            OnTake("screen_" + count.ToString());
            count++;
        }
    }

    private void OnTake(string filename)
    {
        RenderTexture cameraTexture = new RenderTexture(resWidthN, resHeightN, 24);
        myCamera.targetTexture = cameraTexture;

        TextureFormat format;

        if(isTransparent)
            format = TextureFormat.ARGB32; //this force a transparent render;
        else
            format = TextureFormat.RGB24;

        Texture2D screenShot = new Texture2D(resWidthN, resHeightN, format, false);

        myCamera.Render();
        // ReadPixels copies from the active RenderTexture, so it must be set after Render and
        // before the read.
        RenderTexture.active = cameraTexture;

        screenShot.ReadPixels(new Rect(0, 0, resWidthN, resHeightN), 0, 0);

        // Detach so the camera draws to the screen again, then free both textures. DestroyImmediate,
        // as Destroy is refused in edit mode.
        myCamera.targetTexture = null;
        RenderTexture.active = null;
        DestroyImmediate(cameraTexture);

        byte[] bytes = screenShot.EncodeToPNG();
        DestroyImmediate(screenShot);

        string fullPath = Path.Combine(filePath, filename + ".png");

        System.IO.File.WriteAllBytes(fullPath, bytes);
    }
}
