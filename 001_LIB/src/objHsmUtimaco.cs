namespace LIB
{
    /// <summary>
    /// Slot and password of the signing server's HSM (Utimaco).
    /// </summary>
    public class objHsmUtimaco
    {
        public string SlotIdHSM { get; set; }
        public string PassHSM { get; set; }
    }
}
