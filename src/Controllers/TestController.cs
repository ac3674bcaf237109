/*
 * Serves a sample PDF listing users by running the SEC.GetUsers method through the execution
 * service without a user context. It lays the first returned table out as a two-column A4 grid of
 * user name and first name and writes the document to a temporary file. That file is then copied
 * into memory and returned as application/pdf, with Block styling each grid cell.
 */
using Microsoft.AspNetCore.Http.Features;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using MESF.Core.API.Models;
using MESF.Core.API.Services;
using Microsoft.AspNetCore.Mvc;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;

namespace MES.Framework.API.Controllers
{
    public class TestController : Controller
    {
        private IExecutionService _executionService;

        public TestController(IExecutionService executionService)
        {
            _executionService = executionService;
        }

        [HttpGet("pdf")]
        public async Task<IActionResult> TestPdf()
        {
            // The result must carry at least one table, since a null Tables collection leaves
            // users null and an empty one makes First throw.
            var getUsersResult = _executionService.ExecuteWithoutUser(new ExecuteRequest { Method = "SEC.GetUsers" });

            var users = getUsersResult.Tables?.First();

            var document = Document.Create(container =>
            {
                container.Page(page =>
                {
                    page.Size(PageSizes.A4);
                    page.Margin(2, Unit.Centimetre);
                    page.PageColor(Colors.White);
                    page.DefaultTextStyle(x => x.FontSize(20));

                    page.Header().Text("Users!").SemiBold().FontSize(36).FontColor(Colors.Blue.Medium);

                    page.Content().PaddingVertical(1, Unit.Centimetre).Column(x =>
                    {
                        x.Spacing(20);

                        x.Item().Table(table =>
                        {
                            table.ColumnsDefinition(columns =>
                            {
                                columns.RelativeColumn();
                                columns.RelativeColumn();
                            });

                            // Cells are placed by 1-based row and column index, so data row i
                            // lands on grid row i + 1.
                            for (int i = 0; i < users.Rows.Count; i++)
                            {
                                // A row missing the key yields an empty string through
                                // GetValueOrDefault, so the cell renders blank.
                                table.Cell().Row((uint)(i + 1)).Column(1).Element(Block)
                                    .Text(users.Rows[i].GetValueOrDefault("UserName", "").ToString());
                                table.Cell().Row((uint)(i + 1)).Column(2).Element(Block)
                                    .Text(users.Rows[i].GetValueOrDefault("FirstName", "").ToString());
                            }
                        });
                    });

                    page.Footer().AlignCenter().Text(x =>
                    {
                        x.Span("Page ");
                        x.CurrentPageNumber();
                    });
                });
            });

            var path = Path.GetTempFileName();
            document.GeneratePdf(path);
            var stream = new MemoryStream();

            // DeleteOnClose removes the temp file when this stream is disposed at the end of the
            // using block, after its bytes are in memory.
            using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None, 4096, FileOptions.DeleteOnClose))
            {
                await fileStream.CopyToAsync(stream);
            }

            // The copy leaves the position at the end, so without this rewind the response body
            // would be empty.
            stream.Position = 0;

            return new FileStreamResult(stream, "application/pdf");
        }

        /// <summary>
        /// Each cell gets a border, a light grey fill, a minimum size of 50 by 50 and centred
        /// content, and ShowOnce stops content that spans pages from being drawn again on later
        /// pages.
        /// </summary>
        internal static IContainer Block(IContainer container)
        {
            return container
                .Border(1)
                .Background(Colors.Grey.Lighten3)
                .ShowOnce()
                .MinWidth(50)
                .MinHeight(50)
                .AlignCenter()
                .AlignMiddle();
        }
    }
}
