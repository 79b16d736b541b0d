// Stand-in for the app's asset server: answers HEAD and GET for the vehicle, 360°, brand and crash test images and
// the PDFs that the data file names (404 for any other file); GET returns a small placeholder made at run time.
// Like an asset server it lets pages of any origin load them (the 360° view loads its panorama from a local page).
using System.Buffers.Binary;
using System.IO.Compression;
using System.Text;

namespace Cynolin.AutoDb.Backend;

public static class Assets
{
    /// <summary>
    /// Der vorletzte Pfadteil ist der Ordner; appsettings.json "Assets" ordnet ihm die Art der Datei zu, z. B.
    /// ".../w_400/fahrzeuge/a-1-front.jpg" ist ein Fahrzeugbild.
    /// </summary>
    public static void Map(RouteGroupBuilder group, Fahrzeugdaten daten, IConfiguration ordner)
    {
        var dateien = daten.Dateien();
        group.MapMethods("{**pfad}", [HttpMethods.Get, HttpMethods.Head], (string pfad, HttpResponse antwort) =>
        {
            antwort.Headers.AccessControlAllowOrigin = "*";
            var teile = pfad.Split('/', StringSplitOptions.RemoveEmptyEntries);
            var art = teile.Length > 1 ? ordner[teile[^2]] : null;
            if (art == null || !dateien.TryGetValue(art, out var namen) || !namen.Contains(teile[^1]))
            {
                return Results.NotFound();
            }

            return teile[^1].EndsWith(".pdf")
                ? Results.Bytes(Pdf(teile[^1]), "application/pdf")
                : Results.Bytes(Png(teile[^1]), "image/png");
        });
    }

    /// <summary>
    /// PNG mit einem Pixel, dessen Farbe aus dem Dateinamen folgt.
    /// </summary>
    private static byte[] Png(string name)
    {
        var farbe = name.Aggregate(17, (summe, zeichen) => summe * 31 + zeichen);
        var pixel = new MemoryStream();
        using (var zlib = new ZLibStream(pixel, CompressionLevel.Optimal))
        {
            zlib.Write([0, (byte)farbe, (byte)(farbe >> 8), (byte)(farbe >> 16)]);
        }

        var png = new MemoryStream();
        png.Write([137, 80, 78, 71, 13, 10, 26, 10]);
        Chunk(png, "IHDR", [0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0]);
        Chunk(png, "IDAT", pixel.ToArray());
        Chunk(png, "IEND", []);
        return png.ToArray();
    }

    private static void Chunk(Stream png, string typ, byte[] inhalt)
    {
        var daten = Encoding.ASCII.GetBytes(typ).Concat(inhalt).ToArray();
        var zahl = new byte[4];
        BinaryPrimitives.WriteInt32BigEndian(zahl, inhalt.Length);
        png.Write(zahl);
        png.Write(daten);

        var crc = ~daten.Aggregate(~0u, (c, b) =>
        {
            c ^= b;
            for (var bit = 0; bit < 8; bit++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            return c;
        });
        BinaryPrimitives.WriteUInt32BigEndian(zahl, crc);
        png.Write(zahl);
    }

    /// <summary>
    /// PDF mit einer Seite, die den Dateinamen zeigt.
    /// </summary>
    private static byte[] Pdf(string name)
    {
        var text = $"BT /F1 18 Tf 50 780 Td ({name}) Tj ET";
        string[] objekte =
        [
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
        ];

        var pdf = new StringBuilder("%PDF-1.4\n");
        var positionen = new List<int>();
        for (var i = 0; i < objekte.Length; i++)
        {
            positionen.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objekte[i]}\nendobj\n");
        }

        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objekte.Length + 1}\n0000000000 65535 f \n");
        positionen.ForEach(p => pdf.Append($"{p:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objekte.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}
