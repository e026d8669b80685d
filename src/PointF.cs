/*
 * Plain 2D point with public float fields, returned as predictions.
 */
namespace Prediction
{
    public struct PointF
    {
        public float x;
        public float y;
		public PointF(float _x,float _y)
		{
			x = _x;
			y = _y;
		}
    }
}
