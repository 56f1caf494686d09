/*
 * Switches a UI Image between a grey material and the default UI material, both built from shaders
 * in Awake, and the image starts out grey.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageGrey : MonoBehaviour {
    public Material mat1;
    public Material mat2;
    public Image myImage;

    private void Awake() {
        mat1 = new Material(Shader.Find("UI/ImageGreyShader"));
        mat2 = new Material(Shader.Find("UI/Default"));
        myImage = transform.GetComponent<Image>();
        myImage.material = mat1;
    }

    //mat置灰
    public void Grey() {
        myImage.material = mat1;
    }

    //mat变亮
    public void Bright() {
        myImage.material = mat2;
    }
    /// <summary>
    /// Releases the materials created in Awake, along with whichever material the image holds at
    /// that point.
    /// </summary>
    private void OnDestroy() {
        if (mat1 != null)
        {
            Destroy(mat1);

        }
        if ( mat2 != null)
        {
            Destroy(mat2);
        }
        if (myImage.material != null)
        {
            Destroy(myImage.material);
        }
    }
}
