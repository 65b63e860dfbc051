// The Android stand-in keeps one process-wide host (activity stack, looper): app tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
