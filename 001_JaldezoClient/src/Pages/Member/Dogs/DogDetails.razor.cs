/*
 * Blazor page at /member/dogs/{DogId} where a signed-in member views and edits one dog. On first
 * render it loads the breed dropdown, then the dog, then any pending registration payment; the dog
 * load also derives the veteran flag and displayed height and pulls images, breed, titles and
 * splash jumps. Most handlers guard on `_dogEditModel` and end by reloading the dog or rebinding a
 * Telerik grid, which calls its read handler again. Image changes, uploads, registrations and
 * event listings all key their service calls off the loaded dog's Id or the route's DogId.
 */
using Havit.Blazor.Components.Web;
using Havit.Blazor.Components.Web.Bootstrap;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using Jaldezo.Client.Layouts;
using Jaldezo.Client.Pages.Dogs;
using static Jaldezo.Client.Pages.Dogs.DogDetail;
using Jaldezo.Client.Services;
using Jaldezo.Client.Services.Api;
using Jaldezo.Client.Services.Api.Breeds;
using Jaldezo.Client.Services.Api.DogHeights;
using Jaldezo.Client.Services.Api.DogImages;
using Jaldezo.Client.Services.Api.DogRegistrations;
using Jaldezo.Client.Services.Api.DogTitles;
using Jaldezo.Client.Services.Api.Dogs;
using Jaldezo.Client.Services.Api.Events;
using Jaldezo.Client.Services.Api.Payments;
using Jaldezo.Client.Services.Api.SplashJumps;
using Jaldezo.Shared;
using Jaldezo.Shared.Constants.Enums;
using Jaldezo.Shared.Entities;
using Jaldezo.Shared.Extensions;
using Jaldezo.Shared.Models.Breeds;
using Jaldezo.Shared.Models.Divisions;
using Jaldezo.Shared.Models.DogHeights;
using Jaldezo.Shared.Models.DogImages;
using Jaldezo.Shared.Models.DogInvites;
using Jaldezo.Shared.Models.DogRegistrations;
using Jaldezo.Shared.Models.DogTitles;
using Jaldezo.Shared.Models.Dogs;
using Jaldezo.Shared.Models.EventRegistration;
using Jaldezo.Shared.Models.Generic;
using Jaldezo.Shared.Models.Qualifiers;
using Jaldezo.Shared.Models.SplashJumps;
using System.Net;
using System.Text;
using System.Text.Json;
using Telerik.Blazor.Components;

namespace Jaldezo.Client.Pages.Member.Dogs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/member/dogs/{DogId}")]
    public partial class DogDetails : ComponentBase
    {
        #region Parameters
        /// <summary>
        /// Route value taken from the URL; it is passed to DogService.GetById and stamped on
        /// uploaded images as their DogId.
        /// </summary>
        [Parameter] public string DogId { get; set; } = null!;
        #endregion

        #region Properties
        /// <summary>
        /// Height shown for the dog, picked in LoadDogModel from the dog's height history; stays 0
        /// when no height is recorded.
        /// </summary>
        private decimal _dogHeight = new();
        bool _isLoading = false;
        private List<DogImageEditModel>? _dogImages;
        /// <summary>
        /// Set only when LoadPendingPayment gets a successful response; while it is null,
        /// NavigateToCheckout does nothing.
        /// </summary>
        private string? _pendingPaymentId;
        /// <summary>
        /// Grid references are captured from the markup so handlers can call Rebind, which makes
        /// the grid run its read handler again.
        /// </summary>
        private TelerikGrid<DogRegistrationGridModel> _registrationGrid = null!;
        private TelerikGrid<DogEventRegistrationViewModel> _eventRegistrationGrid = null!;
        private TelerikGrid<DogInvitesGridModel> _invitesGrid = null!;
        private TelerikGrid<QualifierGridModel> _qualifierGrid = null!;
        #endregion

        #region Properties

        private DogEditModel _dogEditModel { get; set; } = new();
        private BreedEditModel _breedEditModel = new();
        private IEnumerable<DropdownItem>? _breeds;
        public List<DogTitleTableItemModel> DogTitles { get; set; } = new();
        public List<TitleProgressViewModel> TitleData { get; set; } = new();
        public List<SplashTypeGrouping> AllJumps { get; set; } = new();
        private DogRegistrationEditModal _addEditDogRegistrationModal { get; set; } = null!;
        /// <summary>
        /// True once the dog is past its eighth birthday, as computed in LoadDogModel.
        /// </summary>
        private bool _isVeteran;
        private TelerikUpload UploadRef { get; set; } = null!;
        /// <summary>
        /// Upload progress reported by UploadOnProgress; reset to 0 when an upload succeeds or
        /// fails.
        /// </summary>
        private int _fileUploadProgressValue;
        private bool _isUploading;
        #endregion

        #region Initialization
        protected override async Task OnInitializedAsync()
        {
            await LoadPageData();
        }
        #endregion

        #region Load Data
        /// <summary>
        /// Order matters: LoadPendingPayment reads the status of the dog that LoadDogModel has just
        /// loaded.
        /// </summary>
        private async Task LoadPageData()
        {
            _isLoading = true;

            await LoadSelectors();
            await LoadDogModel();
            await LoadPendingPayment();

            _isLoading = false;
        }

        private async Task LoadDogModel()
        {
            //Load Model
            _dogEditModel = await DogService.GetById(DogId);
            // A null result leaves the page with no model; later handlers check for null and
            // return early.
            if (_dogEditModel == null)
            {
                return;
            }

            // The birth date is pinned to 23:59 before adding eight years, so the dog counts as a
            // veteran only after the last minute of its eighth birthday, not from midnight that
            // day.
            DateTime dobWith8Years = _dogEditModel.Dob.ToDateTime(TimeOnly.Parse("11:59 PM")).AddYears(8);
            _isVeteran = dobWith8Years < DateTime.Now;
            List<DogHeightGridModel>? heights = await DogHeightService.GetDogHeights(_dogEditModel.Id!);
            await LoadDogImages();
            if (heights is null) return;
            bool anyVerified = heights.Any(x => x.Verified);
            // The newest verified height wins over any newer unverified one. Only when nothing is
            // verified is the newest entry of any kind used; a dog with no height yet shows 0.
            _dogHeight = anyVerified ? heights.OrderByDescending(x => x.DateCreatedUtc).First(x => x.Verified).Height : heights.OrderByDescending(x => x.DateCreatedUtc).FirstOrDefault()?.Height ?? 0;

            if (_dogEditModel.BreedId != null)
            {
                _breedEditModel = await BreedService.GetById(_dogEditModel.BreedId);
            }

            await GetTitlesAsync();
            await GetSplashJumpsAsync();
        }

        private async Task LoadPendingPayment()
        {
            // Only a dog still in PendingPayment status can have a registration payment pending
            // (the status the Pay Now prompt checks), so the API is not called for any other status.
            if (_dogEditModel is null || _dogEditModel.DogStatus != DogStatus.PendingPayment)
            {
                return;
            }

            // A failed response leaves `_pendingPaymentId` null, which hides the checkout path.
            ApiResponse<string> pendingPaymentResponse = await PaymentService.GetDogRegistrationPendingPaymentId(_dogEditModel.Id!);

            if (pendingPaymentResponse.HttpResponseMessage.IsSuccessStatusCode)
            {
                _pendingPaymentId = pendingPaymentResponse.Data;
            }
        }

        private async Task NavigateToCheckout()
        {
            if (_pendingPaymentId == null)
            {
                return;
            }

            // Encode current URL as returnUrl so checkout can redirect back
            string currentUrl = NavigationManager.Uri;
            // Base64Url encoding gives a string with no '/', '?' or '+', so the full current URL
            // fits in a single route segment of the checkout path.
            string returnUrlEncoded = WebEncoders.Base64UrlEncode(Encoding.UTF8.GetBytes(currentUrl));
            // forceLoad makes the browser do a full page load of the checkout route instead of
            // client-side routing.
            NavigationManager.NavigateTo($"/checkout/{_pendingPaymentId}/{returnUrlEncoded}", forceLoad: true);
        }

        private async Task LoadDogImages()
        {
            if (_dogEditModel is null)
            {
                return;
            }
            _dogImages = await DogImagesService.GetImagesForDogAsync(_dogEditModel.Id!);
        }

        private async Task LoadSelectors()
        {
            _breeds = await BreedService.GetDropdownAsync();
        }
        #endregion

        #region Events
        /// <summary>
        /// Only an exact 200 OK counts as success here; on success the dog is reloaded so derived
        /// values such as height and veteran status refresh.
        /// </summary>
        private async Task SaveDogDetails()
        {
            if (_dogEditModel is null)
            {
                return;
            }

            _isLoading = true;
            ApiResponse<string> response = await DogService.Update(_dogEditModel);

            if (response.HttpResponseMessage.StatusCode == HttpStatusCode.OK)
            {
                MessengerService.AddInformation("Dog updated successfully");
                await LoadDogModel();
            }
            else
            {
                MessengerService.AddError("An error occurred while updating the dog");
            }
            _isLoading = false;
        }

        /// <summary>
        /// Flips the chosen image's primary flag. When it becomes primary, every other image that
        /// was primary is cleared and saved one by one first, so at most one image stays primary;
        /// turning the flag off leaves the dog with no primary image.
        /// </summary>
        private async Task TogglePrimaryImage(DogImageEditModel? model)
        {
            if (_dogImages is null)
            {
                return;
            }

            model!.PrimaryImage = !model.PrimaryImage;

            if (model.PrimaryImage)
            {
                foreach (DogImageEditModel? img in _dogImages.Where(img => img.Id != model.Id && img.PrimaryImage))
                {
                    img.PrimaryImage = false;
                    await DogImagesService.UpdateAsync(img);
                }
            }

            // Re-renders before the final save so the toggle shows immediately instead of after
            // the API call.
            StateHasChanged();

            ApiResponse<string> response = await DogImagesService.UpdateAsync(model);

            if (response.HttpResponseMessage.IsSuccessStatusCode)
            {
                MessengerService.AddInformation("Primary Image Updated Successfully");
            }
            else
            {
                MessengerService.AddError("Primary Image Update Failed");
            }
        }

        private async Task DeleteImage(string imageId)
        {
            if (_dogImages is null)
            {
                return;
            }

            bool result = await MessageBoxService.ConfirmAsync("Delete Image", "Are you sure you want to delete this image?");

            if (!result)
            {
                return;
            }

            ApiResponse<string>? response = await DogImagesService.DeleteAsync(imageId);
            if (response.HttpResponseMessage.IsSuccessStatusCode)
            {
                MessengerService.AddInformation("Image Deleted Successfully");
                // Reloads the whole dog rather than only the image list, so images and the data
                // derived from them come back from the server.
                await LoadDogModel();
            }
            else
            {
                MessengerService.AddError("An error occurred while deleting the image");
            }
        }

        /// <summary>
        /// Receives the images in their new dropped order and renumbers them from 1 by position;
        /// for example, three images get orders 1, 2 and 3. The whole list is then sent in one
        /// call.
        /// </summary>
        private async Task HandleImageDrop(List<DogImageEditModel> images)
        {
            int index = 1;
            foreach (DogImageEditModel? item in images)
            {
                item.Order = index;
                index++;
            }

            HttpResponseMessage? response = await DogImagesService.UpdateImagesOrderAsync(images);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                MessengerService.AddInformation("Order Updated Successfully");
            }
            else
            {
                MessengerService.AddError("Order Update Failed");
            }
        }

        public async Task OpenFileUpload()
        {
            UploadRef.OpenSelectFilesDialog();
        }

        /// <summary>
        /// Telerik calls this after each successful upload operation. Only an Upload operation
        /// creates a dog image record, but the progress and uploading flags are reset for every
        /// operation.
        /// </summary>
        public async void UploadOnSuccess(UploadSuccessEventArgs e)
        {
            if (e.Operation == Telerik.Blazor.UploadOperationType.Upload)
            {
                // Property names in the upload response are matched case-insensitively against
                // UploadedFile.
                var jsonDeserialized = JsonSerializer.Deserialize<UploadedFile>(e.Request.ResponseText, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                if (jsonDeserialized is not null)
                {
                    // Save the DogImage
                    DogImageEditModel dogImage = new()
                    {
                        DogId = DogId,
                        ImageId = jsonDeserialized.Id,
                        Order = 1,
                        Id = Guid.NewGuid().ToString(),
                        OriginalFileName = jsonDeserialized.OriginalFileName.Split('.')[0],
                        PrimaryImage = false,
                        Url = jsonDeserialized.Url
                    };

                    // The new record gets Order 1, a fresh GUID Id and the file name cut at the
                    // first dot, so "rex.side.jpg" is stored as "rex". On success the dog is
                    // reloaded to show it.
                    ApiResponse<string>? addResponse = await DogImagesService.AddAsync(dogImage);

                    if (addResponse.HttpResponseMessage.IsSuccessStatusCode)
                    {
                        await LoadDogModel();
                    }
                }
            }

            _fileUploadProgressValue = 0;
            _isUploading = false;
            StateHasChanged();
        }

        /// <summary>
        /// Marks an upload as in progress when Telerik starts sending a file.
        /// </summary>
        public async Task UploadOnUpload(UploadEventArgs e)
        {
            _isUploading = true;
        }

        public async Task UploadOnProgress(UploadProgressEventArgs e)
        {
            _fileUploadProgressValue = e.Progress;
        }

        /// <summary>
        /// A failed upload clears the progress bar and uploading flag so the upload controls reset.
        /// </summary>
        public async Task UploadOnError(UploadErrorEventArgs e)
        {
            _fileUploadProgressValue = 0;
            _isUploading = false;
        }



        /// <summary>
        /// Builds TitleData: titles are grouped by splash type, then by division, and each division
        /// is sorted by RequiredLegs. The list keeps every title up to and including the first one
        /// not yet awarded, then drops titles with zero current legs. Example: legs 5, 10, 25 with
        /// only the first awarded gives firstUnearnedIndex 1, so the 5 and 10 titles are kept. If
        /// all titles are awarded, the index is -1 and all are kept.
        /// </summary>
        private async Task GetTitlesAsync()
        {
            if (_dogEditModel?.Id == null)
            {
                return;
            }
            DogDivisionFilterModel filter = new DogDivisionFilterModel { DogId = _dogEditModel!.Id };
            DogTitles = await DogTitleService.GetTitlesWithProgressAsync(filter);
            TitleData = DogTitles.GroupBy(m => m.SplashType).Select(m => new TitleProgressViewModel()
            {
                SplashType = m.Key,
                Divisions = m.GroupBy(j => j.Division).Select(j =>
                {
                    var filteredTitles = j.OrderBy(k => k.RequiredLegs).ToList();
                    int firstUnearnedIndex = filteredTitles.FindIndex(k => k.DateAwarded is null);
                    int lastTitleEarnedIndex = firstUnearnedIndex < 0 ? filteredTitles.Count : firstUnearnedIndex + 1;
                    return new TitleProgressDivisionModel()
                    {
                        Division = j.Key,
                        StartMeasurement = j.FirstOrDefault()!.StartMeasurement,
                        EndMeasurement = j.FirstOrDefault()!.EndMeasurement,
                        Titles = filteredTitles.Take(lastTitleEarnedIndex).Where(e => e.CurrentLegs != 0).ToList()
                    };
                }).OrderByDescending(k => m.Key == SplashType.ThreePlus ? -k.StartMeasurement : k.StartMeasurement)
                .Where(k => k.Titles.Any()).ToList()
            }).Where(m => m.Divisions.Any()).OrderBy(m => m.SplashType).ToList();
        }

        /// <summary>
        /// Wraps an already-loaded list as a grid result with no server paging; TotalCount is the
        /// list size.
        /// </summary>
        public async Task<GridDataProviderResult<DogTitleTableItemModel>> GetTitleGridData(List<DogTitleTableItemModel> items)
        {
            return new()
            {
                Data = items.ToList(),
                TotalCount = items.Count
            };
        }

        public async Task PrintTitleAsync(string id)
        {
            string titlePdfUrl = $"api/DogTitles/GetTitlePdf?id={id}";
            // Calls the browser's window.open, so the title PDF endpoint opens in a new tab
            // relative to the app's base address.
            await JS.InvokeVoidAsync("open", titlePdfUrl, "_blank");
        }

        public async Task<GridDataProviderResult<SplashJumpGridModel>> GetGridData(List<SplashJumpGridModel> items)
        {
            // Sorts the jumps by Splash for display; the count is taken from the unsorted list,
            // which has the same size.
            return new()
            {
                Data = items.OrderBy(m => m.Splash).ToList(),
                TotalCount = items.Count
            };
        }

        /// <summary>
        /// Groups the dog's splash jumps by jump type. Within each type, jumps are grouped by event
        /// name, and the events are ordered by their latest jump date, newest first. Low comes
        /// first, then High, then any other types, which keep their grouping order because OrderBy
        /// is stable.
        /// </summary>
        private async Task GetSplashJumpsAsync()
        {
            if (_dogEditModel?.Id == null)
            {
                return;
            }
            SplashJumpGridFilterModel gridFilter = new SplashJumpGridFilterModel { DogId = _dogEditModel!.Id };
            var autoLoadSplashJumpsResult = await SplashJumpService.GetGrid(gridFilter);
            AllJumps = autoLoadSplashJumpsResult.GroupBy(m => m.JumpType).Select(m => new SplashTypeGrouping()
            {
                SplashType = m.Key,
                Jumps = m.GroupBy(j => j.EventName).OrderByDescending(j => j.Max(k => k.Date)).Select(j => j.ToList()).ToList()
            }).OrderBy(m => m.SplashType == SplashType.Low ? 0 :
             m.SplashType == SplashType.High ? 1 : 2).ToList();
            _isLoading = false;
        }
        #endregion

        #region Functions
        /// <summary>
        /// Telerik read handler for the registration grid. It sends the grid's paging, sort and
        /// filter request together with the dog Id, and the envelope writes its data back into
        /// args. If no dog is loaded, nothing is returned to the grid.
        /// </summary>
        private async Task ReadRegistrationItems(GridReadEventArgs args)
        {
            if (_dogEditModel == null) return;
            if (_dogEditModel.Id == null) return;

            DogRegistrationGridFilterModel gridFilter = new DogRegistrationGridFilterModel
            {
                DataSourceRequest = args.Request,
                DogId = _dogEditModel.Id
            };

            TelerikDataEnvelope<DogRegistrationGridModel> data = await DogRegistrationService.GetGrid(gridFilter);
            data.ToTelerikDataClientResult(args);
            _isLoading = false;
        }

        private async Task AddEditRegistration(string? id = null)
        {
            if (_addEditDogRegistrationModal is null) return;
            // Opens the registration modal, passing the id through; the default null is forwarded
            // unchanged.
            await _addEditDogRegistrationModal.AddEdit(id);
        }

        /// <summary>
        /// Called when the registration modal closes. The dog is reloaded only when the modal asks
        /// for it, but the grid is always rebound so its rows refresh.
        /// </summary>
        public async Task DogRegistrationEditModalClosed(bool reloadDog)
        {
            if (reloadDog)
            {
                await LoadDogModel();
            }
            _registrationGrid.Rebind();
        }

        private async Task ReadDogEventRegistrationItems(GridReadEventArgs args)
        {
            if (_dogEditModel == null) return;
            if (_dogEditModel.Id == null) return;

            // The filter object is created once and reused, so the ShowPastEvents choice survives
            // paging and later reads.
            _eventRegistrationGridFilterModel = _eventRegistrationGridFilterModel ?? new DogEventRegistrationGridFilterModel();
            _eventRegistrationGridFilterModel.DataSourceRequest = args.Request;
            _eventRegistrationGridFilterModel.DogId = _dogEditModel.Id;

            TelerikDataEnvelope<DogEventRegistrationViewModel> result = await EventRegistrationService.GetDogEventRegistrations(_eventRegistrationGridFilterModel);
            result.ToTelerikDataClientResult(args);
            _isLoading = false;
        }

        /// <summary>
        /// Stores the past-events choice on the shared filter, then rebinds so the grid reads again
        /// with it.
        /// </summary>
        private async Task OnShowPastEventsChanged(bool value)
        {
            _eventRegistrationGridFilterModel.ShowPastEvents = value;
            _eventRegistrationGrid.Rebind();
        }

        private async Task NavigateToEvent(string eventId)
        {
            // Client-side navigation: no forced reload, and the current history entry is kept.
            NavigationManager.NavigateTo($"/public/event/{eventId}", false, false);
        }

        private async Task NavigateToFacility(string facilityId)
        {
            // Same navigation mode as NavigateToEvent, to the public facility page.
            NavigationManager.NavigateTo($"/public/facility/{facilityId}", false, false);
        }
        #endregion
    }
}
