/*
 * Exercises EmailTemplateService, the client API service behind the template pages, against the
 * test server as the admin or a member. One test walks a template through add, grid search,
 * dropdown, update, test send and delete, checking each status code and reading the stored data
 * back. The other tests pin down what search matches, validation, a lookup with a null id, and the
 * refusal of members. The test send is checked through SendgridService's event history, so that
 * test relies on sent messages being recorded as events searchable by subject.
 */
using System.Net;
using Jaldezo.Client.Services.Api.EmailTemplates;
using Jaldezo.Client.Services.Api.Sendgrid;
using Jaldezo.Shared.Models.Emails;
using Jaldezo.Shared.Models.Sendgrid;
using Jaldezo.Tests.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Telerik.DataSource;
using Xunit;

namespace Jaldezo.Tests.Email;

/// <summary>/email/templates: EmailTemplateService as the page and its off-canvas call it.</summary>
public class EmailTemplateTests(ServerFactory server) : IClassFixture<ServerFactory>
{
    /// <summary>
    /// Builds a grid filter for the first page of 25 rows; the search text may be null, as the
    /// member test passes it.
    /// </summary>
    private static EmailTemplateFilterModel Search(string text) =>
        new() { SearchText = text, DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 25 } };

    [Fact]
    public async Task A_template_is_added_found_edited_tested_and_deleted()
    {
        // One client is used so the template service and the Sendgrid service act under the same
        // admin sign-in.
        var client = server.Client(ServerFactory.Admin);
        var templates = client.GetRequiredService<EmailTemplateService>();
        var model = new EmailTemplateEditModel { Name = "Dock safety", Subject = "Dock rules", Body = "Keep the dock clear." };

        var added = await templates.AddTemplate(model);
        Assert.Equal(HttpStatusCode.OK, added.HttpResponseMessage.StatusCode);
        // The search text is lower case while the stored subject is capitalised, so this also
        // shows the grid search ignores case.
        var row = Assert.Single((await templates.GetTemplatesGrid(Search("dock rules"))).CurrentPageData);
        Assert.Equal("Morgan Reyes", row.CreatedByUserName);
        Assert.Contains(await templates.GetActiveEmailTemplateDropdowns(), d => d.Value == added.Data);

        model = await templates.GetTemplateById(added.Data);
        model.Subject = "Dock rules for everyone";
        Assert.Equal(HttpStatusCode.OK, (await templates.UpdateTemplate(model)).HttpResponseMessage.StatusCode);
        Assert.Equal("Dock rules for everyone", (await templates.GetTemplateById(added.Data)).Subject);

        // The test send takes the edit model as it stands, with the updated subject, which is why
        // the history search below uses the new subject.
        var test = await templates.SendTemplateTestEmail(new EmailTemplateTestEmailModel { EmailAddress = "admin@mail.example", EditModel = model });
        Assert.Equal(HttpStatusCode.OK, test.StatusCode);
        var events = await client.GetRequiredService<SendgridService>().GetEvents(new SendgridEventsGridFilterModel
        {
            SearchText = "Dock rules for everyone",
            DataSourceRequest = new DataSourceRequest { Page = 1, PageSize = 25 }
        });
        Assert.Equal("admin@mail.example", Assert.Single(events.CurrentPageData).Email);

        Assert.Equal(HttpStatusCode.OK, (await templates.DeleteTemplate(added.Data)).HttpResponseMessage.StatusCode);
        Assert.Empty((await templates.GetTemplatesGrid(Search("dock rules"))).CurrentPageData);
    }

    [Fact]
    public async Task Search_matches_name_or_subject_only()
    {
        var templates = server.Service<EmailTemplateService>(ServerFactory.Admin);

        // Only the one template whose name or subject contains the word matches, compared as a
        // list of ids.
        Assert.Equal(["template-judges"], (await templates.GetTemplatesGrid(Search("championship"))).CurrentPageData.Select(t => t.Id));
        // "main dock" is only in the body.
        Assert.Empty((await templates.GetTemplatesGrid(Search("main dock"))).CurrentPageData);
    }

    [Fact]
    public async Task Invalid_templates_and_test_addresses_are_refused()
    {
        var templates = server.Service<EmailTemplateService>(ServerFactory.Admin);

        var added = await templates.AddTemplate(new EmailTemplateEditModel { Subject = "No name", Body = "Body" });
        Assert.Equal(HttpStatusCode.BadRequest, added.HttpResponseMessage.StatusCode);
        Assert.Equal(["Name is required"], added.ModelStateErrors["Name"]);

        var test = await templates.SendTemplateTestEmail(new EmailTemplateTestEmailModel
        {
            EmailAddress = "not an address",
            EditModel = new EmailTemplateEditModel { Name = "N", Subject = "S", Body = "B" }
        });
        Assert.Equal(HttpStatusCode.BadRequest, test.StatusCode);
        // Deleting an unknown id reports 404 rather than succeeding.
        Assert.Equal(HttpStatusCode.NotFound, (await templates.DeleteTemplate("no-such-template")).HttpResponseMessage.StatusCode);
    }

    [Fact]
    public async Task Choosing_no_template_reads_null_and_members_may_not_use_templates()
    {
        // The compose page's "Select a template..." asks for the template of a null id.
        Assert.Null(await server.Service<EmailTemplateService>(ServerFactory.Admin).GetTemplateById(null));

        var member = server.Service<EmailTemplateService>(ServerFactory.Member);
        // A member's grid request fails as an exception whose message includes Forbidden, not as
        // an empty result.
        var error = await Assert.ThrowsAsync<Exception>(() => member.GetTemplatesGrid(Search(null)));
        Assert.Contains("Forbidden", error.Message);
    }
}
