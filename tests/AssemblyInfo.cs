using Xunit;

// The scene, the player loop and PlayerPrefs are process-wide, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
