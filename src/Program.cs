/*
 * Hosts the controllers, with one ExecutionService created per request scope.
 */
using MESF.Core.API.Services;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllers();
builder.Services.AddScoped<IExecutionService, ExecutionService>();

var app = builder.Build();

app.MapControllers();

app.Run();
