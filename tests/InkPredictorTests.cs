/*
 * xUnit tests that drive InkPredictor through a stroke and check its predicted points against the
 * duration set, plus one round trip through TouchPointAllocator. Each predictor test sets the
 * duration and starts a stroke before any move.
 */
using System;
using Prediction;
using Xunit;

namespace Prediction.Tests
{
    public class InkPredictorTests
    {
        [Fact]
        public void strokePredictsAlongItsVelocityUntilItEnds()
        {
            var predictor = new InkPredictor();
            predictor.setPredictDuration(30);
            predictor.onPointStart(0, 0, 0);

            // The first move after the start is expected to return null.
            Assert.Null(predictor.onPointMove(10, 5, 0));
            PointF[] points = predictor.onPointMove(20, 10, 10);

            // From a step of (10, 5) that ends at (20, 10), the three points continue that step
            // from (20, 10).
            Assert.Equal(new[] { (30f, 15f), (40f, 20f), (50f, 25f) },
                Array.ConvertAll(points, p => (p.x, p.y)));

            predictor.onPointEnd(20, 10, 20);
            // Once the stroke has ended, a further move is expected to predict nothing.
            Assert.Null(predictor.onPointMove(30, 15, 30));
        }

        [Fact]
        public void predictDurationSetsHowFarAheadAMovePredicts()
        {
            var predictor = new InkPredictor();
            predictor.setPredictDuration(15);
            Assert.Equal(15, predictor.getPredictDuration());
            predictor.onPointStart(0, 0, 0);
            Assert.Equal(3, predictor.onPointMove(1, 1, 5).Length);

            predictor.setPredictDuration(0);
            Assert.Equal(0, predictor.getPredictDuration());
            Assert.Null(predictor.onPointMove(2, 2, 10));

            predictor.setPredictDuration(1000);
            PointF[] points = predictor.onPointMove(3, 3, 15);
            // A duration of 1000 is expected to yield only 30 points.
            Assert.Equal(30, points.Length);
            // The last of the 30 points lies 30 past x = 3.
            Assert.Equal(3 + 30, points[29].x);
        }

        [Fact]
        public void touchPointHoldsWhatWasSetUntilRecycled()
        {
            var allocator = TouchPointAllocator.getInstance();
            IntPtr point = allocator.alloc(5, 1.5f, 2.5f, 1f, 0f, 0f);
            PointF read = allocator.toPointF(point);
            Assert.Equal((1.5f, 2.5f), (read.x, read.y));

            Assert.True(allocator.set(point, 6, 3f, 4f, 1f, 0f, 0f));
            read = allocator.toPointF(point);
            Assert.Equal((3f, 4f), (read.x, read.y));

            // The point is expected to be recycled after its values have been changed.
            Assert.True(allocator.recycle(point));
        }
    }
}
