/*
 * These tests check rendered PDFs by reading their words back with PdfPig and matching
 * space-joined phrases. One test seeds two users through the app's Default connection string. It
 * then sends 50 overlapping GET /pdf requests and expects every response to be a PDF that pairs
 * each user name with its first name. The other two tests render assembly-part pages straight
 * through the QuestPDF API into a temp file. They check the header, part rows, placeholders and
 * drawings section, or the empty-parts message when the model has none.
 */
using MES.Framework.API.Components;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MySqlConnector;
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;
using UglyToad.PdfPig;
using Xunit;

namespace MES.Framework.API.Tests;

public class PdfTests
{
    /// <summary>
    /// Reads every page's words in page order and joins them with single spaces, so an assertion
    /// can match a phrase that runs across neighbouring cells.
    /// </summary>
    private static string Words(byte[] pdf)
    {
        using var document = PdfDocument.Open(pdf);
        return string.Join(" ", document.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
    }

    /// <summary>
    /// Lays the header and parts components on one page with a 1 cm margin, writes a fresh temp
    /// file, and returns that file's words.
    /// </summary>
    private static string AssemblyPartsText(AssemblyPartsDocumentModel model)
    {
        var path = Path.GetTempFileName();
        Document.Create(doc => doc.Page(page =>
        {
            page.Margin(1, Unit.Centimetre);
            page.Header().Element(new AssemblyPartsHeaderComponent(model).Compose);
            page.Content().Element(new AssemblyPartsComponent(model).Compose);
        })).GeneratePdf(path);
        return Words(File.ReadAllBytes(path));
    }

    [Fact]
    public async Task GetPdf_ListsEachUserBesideTheirFirstName_EvenWhenRequestsOverlap()
    {
        using var factory = new WebApplicationFactory<Program>();
        var connectionString = factory.Services.GetRequiredService<IConfiguration>().GetConnectionString("Default");
        using (var connection = new MySqlConnection(connectionString))
        {
            connection.Open();
            // REPLACE removes any row that clashes on a primary or unique key before inserting, so
            // rerunning the test does not fail with a duplicate-key error.
            using var command = new MySqlCommand("REPLACE INTO Users (UserName, FirstName) VALUES (@a, @fa), (@b, @fb)", connection);
            command.Parameters.AddWithValue("@a", "test_ada");
            command.Parameters.AddWithValue("@fa", "Ada");
            command.Parameters.AddWithValue("@b", "test_alan");
            command.Parameters.AddWithValue("@fb", "Alan");
            command.ExecuteNonQuery();
        }

        // Raises the pool's minimum worker and IO threads to 50, so the 50 requests can start
        // together instead of waiting for the pool to grow, which is what makes them overlap.
        ThreadPool.SetMinThreads(50, 50);
        var client = factory.CreateClient();
        // All 50 requests are in flight before any response is checked, and WhenAll returns the
        // responses in request order.
        foreach (var response in await Task.WhenAll(Enumerable.Range(0, 50).Select(_ => client.GetAsync("/pdf"))))
        {
            // With no content type, the null-conditional gives null and the assertion fails
            // instead of throwing.
            Assert.Equal("application/pdf", response.Content.Headers.ContentType?.MediaType);
            var text = Words(await response.Content.ReadAsByteArrayAsync());
            // Each user name must come directly before its own first name, so a response that
            // pairs a name with the other user's first name fails.
            Assert.Contains("test_ada Ada", text);
            Assert.Contains("test_alan Alan", text);
        }
    }

    [Fact]
    public void AssemblyParts_ShowsHeaderPartsAndDrawings()
    {
        var text = AssemblyPartsText(new AssemblyPartsDocumentModel
        {
            AssemblyName = "Gearbox",
            OwnerAssetName = "Press",
            OwnerAssetPath = "Plant/Line1/Press",
            Parts =
            {
                new AssemblyPartRow { PartName = "P-100", Description = "Shaft", BinName = "B7", OnHand = "4", Quantity = "2" },
                new AssemblyPartRow { PartName = "P-200", Description = "Seal", BinName = " ", OnHand = null, Quantity = null },
            },
            Documents = { new AssemblyDocumentRow { DocumentName = "DWG-1", Title = "Layout" } },
        });

        // The header shows the assembly name and then the owner's path; the next test, which has
        // no path, expects the owner's name in that place.
        Assert.Contains("Gearbox Plant/Line1/Press", text);
        Assert.Contains("2 parts 1 drawings", text);
        Assert.Contains("P-100 Shaft B7 4 2", text);
        // A whitespace bin and null amounts are expected as '-' placeholders; being a substring
        // match, this needs at least two dashes right after the description.
        Assert.Contains("P-200 Seal - -", text);
        // Expects the DRAWINGS heading, then the column titles, then the document's row.
        Assert.Contains("DRAWINGS Document Title DWG-1 Layout", text);
    }

    [Fact]
    public void AssemblyParts_WithoutPartsOrDrawings_SaysSoAndShowsOwnerName()
    {
        var text = AssemblyPartsText(new AssemblyPartsDocumentModel { AssemblyName = "Gearbox", OwnerAssetName = "Press" });

        // With no parts, the count reads 0 parts and is followed by the empty-state sentence.
        Assert.Contains("Gearbox Press 0 parts This assembly has no parts yet.", text);
        // The comparison ignores case, so neither a heading nor a count mentioning drawings may
        // appear.
        Assert.DoesNotContain("drawings", text, StringComparison.OrdinalIgnoreCase);
    }
}
