// Stand-in for the conversion server: stores uploaded files under new names in a folder of its own,
// converts a stored image to png, jpeg, tiff or bmp with ImageSharp, and serves the stored bytes.
// It listens where --urls says, and also serves requests that reach it as an HTTP proxy.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.Formats.Tiff;

namespace ConvertServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        public static WebApplication Build(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            var folder = Directory.CreateTempSubdirectory("convert-server").FullName;
            string PathOf(string fileName) => Path.Combine(folder, Path.GetFileName(fileName));

            app.MapPost("/Micro/UploadFile", async (HttpRequest request) =>
            {
                var file = (await request.ReadFormAsync()).Files["file"];
                if (file == null) return Results.BadRequest("No file");
                var fileName = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName);
                using (var stream = File.Create(PathOf(fileName)))
                {
                    await file.CopyToAsync(stream);
                }
                return Results.Text(fileName);
            });

            app.MapGet("/Micro/ConvertFile", async (string fileName, string outputType) =>
            {
                IImageEncoder encoder = outputType switch
                {
                    "png" => new PngEncoder(),
                    "jpeg" => new JpegEncoder(),
                    "tiff" => new TiffEncoder(),
                    "bmp" => new BmpEncoder(),
                    _ => null
                };
                if (encoder == null) return Results.BadRequest("Unknown output type");
                if (!File.Exists(PathOf(fileName))) return Results.NotFound();

                try
                {
                    using var image = await Image.LoadAsync(PathOf(fileName));
                    var outputFileName = $"{Guid.NewGuid():N}.{outputType}";
                    await image.SaveAsync(PathOf(outputFileName), encoder);
                    return Results.Text(outputFileName);
                }
                catch (ImageFormatException)
                {
                    return Results.UnprocessableEntity("Not a readable image");
                }
            });

            app.MapGet("/Micro/DownloadFile", (string fileName) =>
            {
                if (!File.Exists(PathOf(fileName))) return Results.NotFound();
                if (!new FileExtensionContentTypeProvider().TryGetContentType(fileName, out var contentType))
                {
                    contentType = "application/octet-stream";
                }
                return Results.File(PathOf(fileName), contentType);
            });

            return app;
        }
    }
}
