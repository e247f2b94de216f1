/*
 * Scrolls both fence textures vertically as the camera rises, with opposite horizontal offsets on
 * the left and right fences.
 */
using UnityEngine;

public class FenceScript : MonoBehaviour
{
    public GameObject mainCamera;
    
    public Material fence_rightMat;
    public Material fence_leftMat;
    private void Start()
    {
       
    }

    private void Update()
    {
	 // The vertical offset is camera y times -0.0015, so a camera at y 1000 gives -1.5.
	 fence_rightMat.mainTextureOffset = new Vector2(0.05f, -mainCamera.transform.position.y*0.0015f);
	 fence_leftMat.mainTextureOffset = new Vector2(-0.05f, -mainCamera.transform.position.y*0.0015f);
    }
}
