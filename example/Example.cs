#:project ../src/Logger.csproj
using UnityEngine;

// Does the engine's part: the main thread calls Init and the frame loop sets Time.
Logger.Init();
Time.frameCount = 120;
Time.deltaTime = 0.016f;

Logger.Log("Hello from the main thread");
Logger.LogFormat("Player {0} has {1} points", "Ada", 42);
Logger.LogWarning("Low health");
Logger.LogError("Save failed");

Thread worker = new Thread(() => Logger.Log("Hello from a worker thread"));
worker.Start();
worker.Join();

Logger.enabled = false;
Logger.Log("This info line is dropped");
Logger.LogWarning("Warnings still print while info is off");
