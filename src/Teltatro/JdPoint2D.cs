/*
 * Holds a mutable pair of double coordinates, X and Y.
 */
namespace Teltatro
{
    public class JdPoint2D
    {
        public double X;
        public double Y;

        public JdPoint2D(double X, double Y)
        {
            this.X = X;
            this.Y = Y;
        }
    }
}
