// Stand-in for WPF's System.Windows.Point (WindowsBase), the type of a user setting.
namespace System.Windows
{
    [Serializable]
    public struct Point
    {
        private double x;
        private double y;

        public Point(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double X
        {
            get { return x; }
            set { x = value; }
        }

        public double Y
        {
            get { return y; }
            set { y = value; }
        }
    }
}
