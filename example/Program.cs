using System;
using Prediction;

// Feeds one short stroke, as a drawing program would, and prints what each move predicts.
var predictor = new InkPredictor();
predictor.setPredictDuration(30);
predictor.onPointStart(0, 0, 0);
(float x, float y, long ms)[] moves = { (10, 5, 10), (12, 6, 10), (22, 11, 20), (30, 20, 30) };
foreach (var move in moves)
{
    PointF[] predicted = predictor.onPointMove(move.x, move.y, move.ms);
    Console.WriteLine($"move to ({move.x}, {move.y}) at {move.ms} ms: " + (predicted == null
        ? "no prediction (null)"
        : string.Join(" ", Array.ConvertAll(predicted, p => $"({p.x}, {p.y})"))));
}
predictor.onPointEnd(36, 26, 40);
