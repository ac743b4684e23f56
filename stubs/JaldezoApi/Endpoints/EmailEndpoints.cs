// Stand-in for the Jaldezo backend, which is not in this code base: api/Email (templates, system e-mails, recipients, attachments).
using System.Security.Claims;
using System.Text.Json.Nodes;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Helpers;
using Jaldezo.Shared.Models.Emails;
using JaldezoApi.Api;
using JaldezoApi.Auth;
using JaldezoApi.Store;
using static JaldezoApi.Api.Resources;

namespace JaldezoApi.Endpoints;

/// <summary>
/// api/Email, for Tenant Admins. Store collections: "EmailTemplates" (EmailTemplateViewModel fields),
/// "SystemEmails" (SystemEmailEditModel fields; SentDate in UTC; EmailTargets inside the row) and
/// "SystemEmailAttachments" (SystemEmailAttachmentViewModel fields). Sending goes through
/// <see cref="Mailer"/>: a system e-mail saved with Status Sending is sent to its recipients at once
/// (then Sent); one saved with Status Scheduled is scheduled for its SentDate (SendgridBatchId = the
/// Mailer's batch id) and turns Sent once the Mailer has sent it.
/// </summary>
public static class EmailEndpoints
{
    public static void Map(IEndpointRouteBuilder api)
    {
        var email = api.MapGroup("Email").RequireAuthorization("Tenant Admin");

        // Templates
        email.MapPost("GetTemplatesGrid", async (HttpRequest request, DataStore store) =>
        {
            var (body, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            // Search Name or Subject; IsActive filters only when given.
            var isActive = body["IsActive"]?.GetValue<bool>();
            var text = filter.SearchText?.Trim();
            var rows = store.All<EmailTemplateViewModel>("EmailTemplates")
                .Where(t => isActive == null || t.IsActive == isActive)
                .Where(t => string.IsNullOrEmpty(text) || Contains(t.Name, text) || Contains(t.Subject, text));
            return Grid(rows, new GridFilter { ShowInactive = true, DataSourceRequest = filter.DataSourceRequest });
        });

        email.MapGet("GetActiveEmailTemplateDropdowns", (DataStore store) =>
            ApiResults.Json(Dropdown(store.All("EmailTemplates"), "Name")));

        email.MapGet("GetTemplateById/{id?}", (DataStore store, string id = null) =>
            ApiResults.Json(DataStore.As<EmailTemplateEditModel>(store.Get("EmailTemplates", id))));

        // A new template is active and records who made it.
        email.MapPost("AddTemplate", async (HttpContext http, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<EmailTemplateEditModel>(http.Request);
            if (error != null)
            {
                return error;
            }

            row["IsActive"] = true;
            row["CreatedByUserId"] = http.User.GetId();
            row["CreatedByUserName"] = http.User.FindFirst(ClaimTypes.Name)?.Value;
            row["CreatedDate"] = DateTime.UtcNow;
            return ApiResults.Id(store.Add("EmailTemplates", row));
        });

        email.MapPost("UpdateTemplate", async (HttpRequest request, DataStore store) =>
        {
            var (row, error) = await ReadEditModel<EmailTemplateEditModel>(request);
            if (error != null)
            {
                return error;
            }

            return store.Update("EmailTemplates", row) ? ApiResults.Id(DataStore.IdOf(row)) : ApiResults.NotFound();
        });

        email.MapDelete("DeleteTemplate/{id}", (DataStore store, string id) =>
            store.Delete("EmailTemplates", id) ? ApiResults.Id(id) : ApiResults.NotFound());

        // The template as it is on screen (saved or not), to one address.
        email.MapPost("SendTemplateTestEmail", async (HttpContext http, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<EmailTemplateTestEmailModel>(http.Request);
            if (error != null)
            {
                return error;
            }
            if (string.IsNullOrWhiteSpace(model.EmailAddress) || !EmailFormatHelper.IsValid(model.EmailAddress))
            {
                return ApiResults.FieldErrors(new Dictionary<string, string[]> { ["EmailAddress"] = ["A valid e-mail address is required."] });
            }

            var template = model.EditModel ?? new EmailTemplateEditModel();
            Mailer.Send(store, http.User, template.Subject, Body(template.Body, template.ActionText, template.ActionUrl), model.EmailAddress);
            return Results.Ok();
        });

        // System e-mails
        email.MapPost("GetSystemEmailsGrid", async (HttpRequest request, DataStore store) =>
        {
            var (_, filter, error) = await ReadFilter(request);
            if (error != null)
            {
                return error;
            }

            Release(store);
            var text = filter.SearchText?.Trim();
            var attachments = store.All<SystemEmailAttachmentViewModel>("SystemEmailAttachments");
            var rows = store.All("SystemEmails")
                .Select(row => ViewModel(row, attachments))
                .Where(e => string.IsNullOrEmpty(text) || Contains(e.InternalName, text) || Contains(e.Subject, text));
            return Grid(rows, new GridFilter { DataSourceRequest = filter.DataSourceRequest });
        });

        email.MapGet("GetSystemEmailById/{id}", (DataStore store, string id) =>
        {
            Release(store);
            return ApiResults.Json(DataStore.As<SystemEmailEditModel>(store.Get("SystemEmails", id)));
        });

        email.MapPost("CreateSystemEmail", (HttpContext http, DataStore store) => SaveSystemEmail(http, store, isNew: true));
        email.MapPost("UpdateSystemEmail", (HttpContext http, DataStore store) => SaveSystemEmail(http, store, isNew: false));

        // A new draft with the content, recipients and attachments of another e-mail.
        email.MapGet("CopySystemEmail/{id}", (DataStore store, string id) =>
        {
            var source = DataStore.As<SystemEmailEditModel>(store.Get("SystemEmails", id));
            if (source == null)
            {
                return ApiResults.NotFound();
            }

            var copyId = store.Add("SystemEmails", new SystemEmailEditModel
            {
                InternalName = "Copy of " + source.InternalName,
                Subject = source.Subject,
                Body = source.Body,
                TemplateId = source.TemplateId,
                Status = SystemEmailStatus.Draft,
                EmailTargets = source.EmailTargets,
            });
            foreach (var attachment in store.All("SystemEmailAttachments").Where(a => Text(a["SystemEmailId"]) == id))
            {
                attachment["Id"] = null;
                attachment["SystemEmailId"] = copyId;
                store.Add("SystemEmailAttachments", attachment);
            }
            return ApiResults.Id(copyId);
        });

        // A scheduled e-mail that is deleted is not sent.
        email.MapDelete("DeleteSystemEmail/{id}", (DataStore store, string id) =>
        {
            var row = store.Get("SystemEmails", id);
            if (row == null)
            {
                return ApiResults.NotFound();
            }

            Mailer.Cancel(store, Text(row["SendgridBatchId"]));
            store.Delete("SystemEmails", id);
            foreach (var attachment in store.All("SystemEmailAttachments").Where(a => Text(a["SystemEmailId"]) == id))
            {
                store.Delete("SystemEmailAttachments", DataStore.IdOf(attachment));
            }
            return ApiResults.Id(id);
        });

        // true when the e-mail was still waiting to go out and now will not.
        email.MapGet("CancelScheduledEmail/{batchId}", (DataStore store, string batchId) =>
        {
            var row = store.All("SystemEmails").FirstOrDefault(e => Text(e["SendgridBatchId"]) == batchId);
            if (row == null || !Mailer.Cancel(store, batchId))
            {
                return ApiResults.Json(false);
            }

            store.Update("SystemEmails", new JsonObject
            {
                ["Id"] = DataStore.IdOf(row),
                ["Status"] = (int)SystemEmailStatus.Canceled,
                ["CancelledDateUtc"] = DateTime.UtcNow,
            });
            return ApiResults.Json(true);
        });

        // Recipients, computed from the store
        email.MapGet("GetSecretaryEmails", (DataStore store) =>
        {
            var facilities = store.All("Facilities");
            return ApiResults.Json(store.All("Users")
                .Where(u => UserClaims.AccountTypes(u).Contains("Secretary"))
                .Select(u => Target(u, facilities.Where(f => Text(f["SecretaryId"]) == DataStore.IdOf(u)).ToList()))
                .Where(t => !string.IsNullOrEmpty(t.EmailAddress))
                .ToList());
        });

        // Each facility's secretary (its owner), or the facility's own address when it has none.
        email.MapPost("GetFacilityEmails", async (HttpRequest request, DataStore store) =>
        {
            var (ids, error) = await ApiResults.ReadBody<List<string>>(request);
            if (error != null)
            {
                return error;
            }

            var targets = new List<SystemEmailTargetEditModel>();
            foreach (var facility in ids.Select(id => store.Get("Facilities", id)).Where(f => f != null))
            {
                var secretary = store.Get("Users", Text(facility["SecretaryId"]));
                targets.Add(secretary != null
                    ? Target(secretary, [facility])
                    : new SystemEmailTargetEditModel
                    {
                        EmailAddress = Text(facility["Email"]),
                        FacilityName = Text(facility["Name"]),
                        FacilityId = DataStore.IdOf(facility),
                    });
            }
            return ApiResults.Json(targets.Where(t => !string.IsNullOrEmpty(t.EmailAddress)).ToList());
        });

        email.MapGet("GetAllMemberEmailCount", (DataStore store) => ApiResults.Json(AllUsers(store).Count));
        email.MapGet("GetAllMemberEmails", (DataStore store) => ApiResults.Json(AllUsers(store)));

        // Attachments (files uploaded through api/File/UploadPublicFile)
        email.MapPost("AddAttachment", async (HttpRequest request, DataStore store) =>
        {
            var (model, error) = await ApiResults.ReadBody<SystemEmailAttachmentEditModel>(request);
            if (error != null)
            {
                return error;
            }
            if (store.Get("SystemEmails", model.SystemEmailId) == null)
            {
                return ApiResults.Error("Save the e-mail before adding attachments.");
            }

            var row = DataStore.ToRow(model);
            row["FileSizeInBytes"] = store.Get("UploadedFiles", model.FileId)?["FileSizeInBytes"]?.DeepClone() ?? 0;
            return ApiResults.Id(store.Add("SystemEmailAttachments", row));
        });

        email.MapDelete("DeleteAttachment/{id}", (DataStore store, string id) =>
            store.Delete("SystemEmailAttachments", id) ? ApiResults.Id(id) : ApiResults.NotFound());

        email.MapGet("GetAttachmentsBySystemEmailId/{id}", (DataStore store, string id) =>
            ApiResults.Json(store.All<SystemEmailAttachmentViewModel>("SystemEmailAttachments")
                .Where(a => a.SystemEmailId == id)
                .ToList()));
    }

    /// <summary>
    /// Create/Update: the posted Status says what to do. Draft is saved; Sending is sent now (then Sent);
    /// Scheduled is scheduled for SentDate. Only drafts may change; sending or scheduling needs recipients,
    /// scheduling a future SentDate.
    /// </summary>
    private static async Task<IResult> SaveSystemEmail(HttpContext http, DataStore store, bool isNew)
    {
        var (row, error) = await ReadEditModel<SystemEmailEditModel>(http.Request);
        if (error != null)
        {
            return error;
        }

        var model = DataStore.As<SystemEmailEditModel>(row);
        if (!isNew)
        {
            var stored = DataStore.As<SystemEmailEditModel>(store.Get("SystemEmails", model.Id));
            if (stored == null)
            {
                return ApiResults.NotFound();
            }
            if (stored.Status != SystemEmailStatus.Draft)
            {
                return ApiResults.Error("This e-mail has been sent or scheduled and can no longer be changed.");
            }
        }

        model.Status ??= SystemEmailStatus.Draft;
        model.SentDate = model.SentDate?.ToUniversalTime();
        model.EmailTargets ??= new List<SystemEmailTargetEditModel>();
        if (model.Status is SystemEmailStatus.Sending or SystemEmailStatus.Scheduled && model.EmailTargets.Count == 0)
        {
            return ApiResults.FieldErrors(new Dictionary<string, string[]> { ["EmailTargets"] = ["Add recipients before sending."] });
        }
        if (model.Status == SystemEmailStatus.Scheduled && !(model.SentDate > DateTime.UtcNow))
        {
            return ApiResults.FieldErrors(new Dictionary<string, string[]> { ["SentDate"] = ["Choose a send time in the future."] });
        }

        var id = isNew ? store.Add("SystemEmails", model) : model.Id;
        var recipients = model.EmailTargets.Select(t => new MailRecipient(t.EmailAddress, $"{t.FirstName} {t.LastName}".Trim()));
        var attachments = store.All("SystemEmailAttachments").Where(a => Text(a["SystemEmailId"]) == id)
            .Select(a => Text(a["Url"])).ToList();
        if (model.Status == SystemEmailStatus.Sending)
        {
            Mailer.Send(store, http.User, model.Subject, model.Body, recipients, attachments);
            model.Status = SystemEmailStatus.Sent;
            model.SentDate = DateTime.UtcNow;
        }
        else if (model.Status == SystemEmailStatus.Scheduled)
        {
            model.SendgridBatchId = Mailer.Schedule(store, http.User, model.Subject, model.Body, recipients, model.SentDate.Value, attachments);
        }
        else
        {
            model.Status = SystemEmailStatus.Draft;
        }

        model.Id = id;
        store.Update("SystemEmails", model);
        return ApiResults.Id(id);
    }

    /// <summary>Scheduled e-mails that the Mailer has sent by now become Sent.</summary>
    private static void Release(DataStore store)
    {
        foreach (var row in store.All("SystemEmails").Where(e => e["Status"]?.GetValue<int>() == (int)SystemEmailStatus.Scheduled))
        {
            if (Mailer.Status(store, Text(row["SendgridBatchId"])) == "Sent")
            {
                store.Update("SystemEmails", new JsonObject { ["Id"] = DataStore.IdOf(row), ["Status"] = (int)SystemEmailStatus.Sent });
            }
        }
    }

    private static SystemEmailViewModel ViewModel(JsonObject row, List<SystemEmailAttachmentViewModel> attachments)
    {
        var model = DataStore.As<SystemEmailEditModel>(row);
        return new SystemEmailViewModel
        {
            Id = model.Id,
            InternalName = model.InternalName,
            Subject = model.Subject,
            Body = model.Body,
            Status = model.Status,
            SentDate = model.SentDate,
            SentDateUtc = model.SentDate,
            SendgridBatchId = model.SendgridBatchId,
            CancelledDateUtc = model.CancelledDateUtc,
            IsCancelled = model.Status == SystemEmailStatus.Canceled,
            RecipientCount = model.EmailTargets?.Count ?? 0,
            AttachmentCount = attachments.Count(a => a.SystemEmailId == model.Id),
        };
    }

    /// <summary>A user as a recipient, with the names of the facilities given.</summary>
    private static SystemEmailTargetEditModel Target(JsonObject user, List<JsonObject> facilities) => new()
    {
        EmailAddress = Text(user["Email"]),
        FirstName = Text(user["FirstName"]),
        LastName = Text(user["LastName"]),
        FacilityName = facilities.Count == 0 ? null : string.Join(", ", facilities.Select(f => Text(f["Name"]))),
        FacilityId = facilities.Select(DataStore.IdOf).FirstOrDefault(),
    };

    /// <summary>Every active user with an e-mail address.</summary>
    private static List<SystemEmailTargetEditModel> AllUsers(DataStore store) =>
        store.All("Users")
            .Where(u => u["IsActive"]?.GetValue<bool>() != false)
            .Select(u => Target(u, []))
            .Where(t => !string.IsNullOrEmpty(t.EmailAddress))
            .ToList();

    /// <summary>A template's body with its action button (text and link) below it.</summary>
    private static string Body(string body, string actionText, string actionUrl) =>
        string.IsNullOrWhiteSpace(actionUrl) ? body : $"{body}\n\n{actionText ?? actionUrl}: {actionUrl}";

    private static bool Contains(string value, string text) =>
        value?.Contains(text, StringComparison.OrdinalIgnoreCase) == true;
}
