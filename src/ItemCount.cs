namespace MagicKlaw
{
    // how many of an item are placed in the studio, out of the total owned
    public struct ItemCount
    {
        public int placed;
        public int total;

        public ItemCount(int placed, int total)
        {
            this.placed = placed;
            this.total = total;
        }
    }
}
