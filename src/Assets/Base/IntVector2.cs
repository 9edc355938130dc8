namespace Assets.Base
{
    /// <summary>
    /// A pair of ints, such as a cell's column and row on the board.
    /// </summary>
    [System.Serializable]
    public struct IntVector2
    {
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
