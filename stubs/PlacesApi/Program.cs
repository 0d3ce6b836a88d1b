// Stand-in for the Places app's web API (not the real server).
// Usage: dotnet run --project stubs/PlacesApi -- --urls http://127.0.0.1:5080 --data stubs/PlacesApi/sample-data.json
PlacesApi.PlacesApiServer.Build(args).Run();
