namespace DorteTor
{
    /// <summary>
    /// One aquarium as the server sends it: bought or not, shown in the lobby or not, and how many
    /// slot purchases it had.
    /// </summary>
    public class FishTankInfo
    {
        public int index;
        public bool isOpen;
        public bool isRepresent;
        public int slotExtendCount;
        public int slotCount;
    }
}
