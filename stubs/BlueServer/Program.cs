// Replacement for the company server that Blue syncs with: dotnet run --project stubs/BlueServer -- --urls http://127.0.0.1:5080
BlueServer.Servidor.Crea(args).Run();
