/*
 * Presents one alert read from the JSON in Settings.PetAlertDetail, with computed display text
 * built from it. It also offers commands to report the alert or its owner through ReportPage,
 * share a web link, and contact the owner by email, phone or SMS through Xamarin.Essentials. Every
 * computed property reads PetAlertDetail, which the constructor loads first. The contact commands
 * drop any exception, so a failure shows nothing to the user.
 */
using Newtonsoft.Json;
using LorlaLia.Common.Enums;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorlaLia.Prism.ViewModels
{
    public class PetAlertDetailPageViewModel : ViewModelBase
    {
        readonly INavigationService _navigationService;
        readonly IApiService _apiService;
        private ImageSource _imageSource;
        private PetAlertDetailResponse _petAlertDetail;
        private DelegateCommand _reportAlertCommand;
        private DelegateCommand _reportOwnerCommand;
        private DelegateCommand _shareAlertCommand;
        private DelegateCommand _sendEmailCommand;
        private DelegateCommand _callNumberCommand;
        private DelegateCommand _sendSmsCommand;
        public string _code { get; set; }
        public int _source { get; set; }

        public PetAlertDetailPageViewModel(
            INavigationService navigationService, IApiService apiService) : base(navigationService)
        {
            _navigationService = navigationService;
            _apiService = apiService;
            Title = AppLanguages.TitlePetAlertDetailPage;
            LoadPetAlertDetails();
        }

        /// <summary>
        /// The main alert image always comes first, followed by the pet images. An alert with two
        /// pet images yields three URLs.
        /// </summary>
        public List<string> Images
        {
            get
            {
                List<string> images = new List<string>();
                images.Add(PetAlertDetail.ImageUrl);
                if(PetAlertDetail.PetImages.Any())
                {
                    images.AddRange(PetAlertDetail.PetImages.Select(pi => pi.ImageUrl));
                }
                return images;
            }
        }

        public ImageSource ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        public PetAlertDetailResponse PetAlertDetail
        {
            get => _petAlertDetail;
            set => SetProperty(ref _petAlertDetail, value);
        }

        /// <summary>
        /// True when the additional comment is non-empty.
        /// </summary>
        public bool HasAditionalComment
        {
            get => !string.IsNullOrEmpty(PetAlertDetail.AditionalComment);
        }


        #region Commands

        public DelegateCommand ReportAlertCommand => _reportAlertCommand ?? (_reportAlertCommand = new DelegateCommand(ReportAlertAsync));
        public DelegateCommand ReportOwnerCommand => _reportOwnerCommand ?? (_reportOwnerCommand = new DelegateCommand(ReportOwnerAsync));
        public DelegateCommand ShareAlertCommand => _shareAlertCommand ?? (_shareAlertCommand = new DelegateCommand(ShareAlertAsync));
        public DelegateCommand SendEmailCommand => _sendEmailCommand ?? (_sendEmailCommand = new DelegateCommand(SendEmailAsync));
        public DelegateCommand CallNumberCommand => _callNumberCommand ?? (_callNumberCommand = new DelegateCommand(CallNumber));
        public DelegateCommand SendSmsCommand => _sendSmsCommand ?? (_sendSmsCommand = new DelegateCommand(SendSmsAsync));

        #endregion

        #region Methods

        /// <summary>
        /// The display properties depend on this load, since they all read PetAlertDetail without
        /// null checks.
        /// </summary>
        private void LoadPetAlertDetails()
        {
            PetAlertDetail = JsonConvert.DeserializeObject<PetAlertDetailResponse>(Settings.PetAlertDetail);
            ImageSource = PetAlertDetail.ImageUrl;
        }

        public string PetAlertDate
        {
            // Formats the local creation time as two-digit day, two-digit month and four-digit
            // year after the "Fecha:" label.
            get => $"Fecha: {PetAlertDetail.CreatedOnLocal.ToString("dd/MM/yyyy")}";
        }

        /// <summary>
        /// Reading this getter also sets ShowPetTypeGender, so that flag is only correct after
        /// PetName has been read at least once. A Pet alert reads "Name (AlertType)" and a Free
        /// alert reads "PetType - PetGender (AlertType)".
        /// </summary>
        public string PetName
        {
            get
            {
                string name = string.Empty;
                // Sources other than Pet and Free give an empty name and leave
                // ShowPetTypeGender unchanged.
                PetAlertSource source = (PetAlertSource)PetAlertDetail.Source;
                if (source == PetAlertSource.Pet)
                {
                    name = $"{PetAlertDetail.Name} ({PetAlertDetail.PetAlertType})";
                    ShowPetTypeGender = true;
                }
                else if (source == PetAlertSource.Free)
                {
                    name = $"{PetAlertDetail.PetType} - {PetAlertDetail.PetGender} ({PetAlertDetail.PetAlertType})";
                    ShowPetTypeGender = false;
                }
                return name;
            }
        }

        /// <summary>
        /// An auto-property with no change notification; its value is set as a side effect of
        /// reading PetName.
        /// </summary>
        public bool ShowPetTypeGender { get; set; }

        public string PetTypeGender
        {
            get => $"{PetAlertDetail.PetType} ({PetAlertDetail.PetGender})";
        }

        public bool IsPetAlert
        {
            // An alert counts as a pet alert when it has a Born value.
            get => PetAlertDetail.Born != null;
        }

        public bool ShowPhoneNumber
        {
            // The number is shown only when the owner allows it and the number is not empty.
            get => PetAlertDetail.OwnerShowPhoneNumber && !string.IsNullOrEmpty(PetAlertDetail.OwnerPhoneNumber);
        }

        private async void ReportAlertAsync()
        {
            int source = 0;
            // Pet and Free alerts map to the report sources; any other value sends source 0.
            if (PetAlertDetail.Source == (int)PetAlertSource.Pet)
            {
                source = (int)ReportedHistorySourceTable.PetAlert;
            }
            else if (PetAlertDetail.Source == (int)PetAlertSource.Free)
            {
                source = (int)ReportedHistorySourceTable.FreePetAlert;
            }
            // The alert's code is passed as text alongside its id and the mapped source.
            NavigationParameters navigationParameters = GetNavigationParameters(source, PetAlertDetail.Id, PetAlertDetail.Code.ToString());
            await _navigationService.NavigateAsync("ReportPage", navigationParameters);
        }

        private async void ReportOwnerAsync()
        {
            // Owner reports use the owner id with a fixed placeholder code, since the page always
            // receives a code value.
            NavigationParameters navigationParameters = GetNavigationParameters((int)ReportedHistorySourceTable.Owner, PetAlertDetail.OwnerId, "000-000-000");
            await _navigationService.NavigateAsync("ReportPage", navigationParameters);
        }

        private async void ShareAlertAsync()
        {
            const string PATAALERTA_URL = "https://www.petwatch.example";
            // With code 123 and source 1, the link ends in
            // "/MapAlerts/AlertDetail?code=123&source=1". The values are concatenated without
            // escaping.
            string url = PATAALERTA_URL + "/MapAlerts/AlertDetail" + "?code=" + PetAlertDetail.Code.ToString() + "&source=" + PetAlertDetail.Source.ToString();

            ShareTextRequest shareTextRequest = new ShareTextRequest
            {
                Uri = url,
                Title = "Compartir Alerta: " + PetName
            };

            // The share title uses PetName, so reading it here also updates ShowPetTypeGender.
            await Share.RequestAsync(shareTextRequest);
        }

        /// <summary>
        /// Packs the source, id and code under the keys "source", "id" and "code" for the
        /// ReportPage navigation.
        /// </summary>
        private NavigationParameters GetNavigationParameters(int source, int id, string code)
        {
            NavigationParameters navigationParameters = new NavigationParameters();
            navigationParameters.Add("source", source);
            navigationParameters.Add("id", id);
            navigationParameters.Add("code", code);

            return navigationParameters;
        }

        /// <summary>
        /// The subject and body embed PetName, and the message is addressed only to the owner's
        /// email.
        /// </summary>
        private async void SendEmailAsync()
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = $"Pata Alerta: Información sobre {PetName}", 
                    Body = $"Hola, tengo información sobre {PetName}.",
                    To = new List<string> { PetAlertDetail.OwnerEmail }
                };
                await Email.ComposeAsync(message);
            }
            catch (Exception)
            {
            }
        }

        private void CallNumber()
        {
            try
            {
                // Opens the dialer with the owner's number. Any exception, such as one for an
                // unsupported device, is dropped.
                PhoneDialer.Open(PetAlertDetail.OwnerPhoneNumber);
            }
            catch (Exception)
            {
            }
        }

        private async void SendSmsAsync()
        {
            try
            {
                // The SMS goes to the owner's number with the same greeting text used in the email
                // body.
                await Sms.ComposeAsync(new SmsMessage($"Hola, tengo información sobre {PetName}.", new[] { PetAlertDetail.OwnerPhoneNumber }));
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
