/*
 * Signature for reporting a double progress value for an id, with a bool callback for the outcome.
 */
namespace GooglePlayGames
{
    using System;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
