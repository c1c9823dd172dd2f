/*
 * Forwards an alpha value to ExtensionManager for this object and all its children; the private
 * handler is reachable through Unity messages such as SendMessage.
 */
namespace Scene.BonusMenu {

using UnityEngine;

/// <summary>
/// For iTween action
/// </summary>
public class UIiTweenAction : MonoBehaviour
{
    #region Methods

    private void UpdateAlpha(float alpha)
    {
        ExtensionManager.ChangeTK2DAlphaThisObjectAndAllChildren(this.transform, alpha);
    }

    #endregion Methods
}

}   // Scene.BonusMenu.
