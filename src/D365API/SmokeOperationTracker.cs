/*
 * Tracker for the smoke test that discards every operation event it receives.
 */
using D365Library.Operations;

namespace D365API;

internal sealed class SmokeOperationTracker : ID365OperationTracker
{
    public void Record(D365OperationEvent operationEvent)
    {
    }
}
