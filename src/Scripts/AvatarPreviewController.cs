/*
 * Shows a single 3D preview of a skin. CreatePreview finds the skin by ID in SkinManager's
 * implemented skins, replaces any existing preview with a new instance of its prefab under this
 * object, and turns the preview camera on. DestroyPreview removes the instance and turns the
 * camera off.
 */
using System.Linq;
using UnityEngine;


public class AvatarPreviewController : MSingleton<AvatarPreviewController>
{
    private GameObject _currentPreview;
    public Camera previewCamera;


    public void CreatePreview(string skinID)
    {
        // choosed skin data static
        SkinData choosedSkinDataStatic = SkinManager.Instance.skinRawData.implementedSkins.SingleOrDefault(o => o.skinID == skinID);
        // if skin exist
        if (choosedSkinDataStatic != null)
        {
            if (_currentPreview != null)
            {
                Destroy(_currentPreview);
            }

            _currentPreview = Instantiate(choosedSkinDataStatic.prefab, transform);
            // Zeroing local rotation and position puts the model at this object's origin, whatever
            // the prefab's own saved transform was.
            _currentPreview.transform.localEulerAngles = Vector3.zero;
            _currentPreview.transform.localPosition = Vector3.zero;
            previewCamera.enabled = true;
        }
    }

    public void DestroyPreview()
    {
        if (_currentPreview != null)
        {
            Destroy(_currentPreview);
        }

        previewCamera.enabled = false;
    }
}
