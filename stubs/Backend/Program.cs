// Stand-in for the app's web API (the real one cannot be had here): started with
// `dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080`.
LorlaLia.Backend.BackendApp.Create(args).Run();
