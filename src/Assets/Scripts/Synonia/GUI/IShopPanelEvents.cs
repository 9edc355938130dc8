namespace Assets.Scripts.Synonia.GUI
{
    /// <summary>
    /// The dialog shop as other screens hold it.
    /// </summary>
    public interface IShopPanelEvents
    {
    }
}
