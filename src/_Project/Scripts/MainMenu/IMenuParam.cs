/*
 * Write-only: a menu can set an item's highlight state but cannot read it back.
 */
namespace Scene.MainMenu
{
    // メニュー項目の選択表示
    public interface IMenuParam
    {
        bool Selected { set; }
    }
}
