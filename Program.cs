// The start: hands the first scene, Main, to the engine stand-in's host loop, which reads typed
// commands from standard input until it ends or says quit.
UnityEngine.Host.Run("Main", System.Console.In);
