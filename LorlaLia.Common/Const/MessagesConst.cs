/*
 * Collects the application's fixed strings and values in one namespace: user-facing Spanish
 * messages in MessagesConst, validation message templates with positional placeholders in
 * ModelErrorMessagesConst, limits, image paths and push-notification settings in ValuesConst, and
 * role names in RolesConst. Everything is const except MaxReceiveAlertsRange and LowerThanError,
 * which are static fields. MaxReceiveAlertsRange reads ValuesConst.MaxKms, so changing that limit
 * also changes the message text.
 */
namespace LorlaLia.Common.Const
{
    /// <summary>
    /// Texts for the outcomes of operations: failures, confirmations and prompts. Some entries
    /// share wording, for example PetAlertCreated and FreePetAlertCreated, so the two cases can
    /// only be told apart by which constant was used.
    /// </summary>
    public class MessagesConst
    {
        #region Status 400

        public const string EmailAlreadyUsed = "El correo electrónico ya está en uso.";

        public const string OwnerInvalid = "Propietario Invalido.";
        public const string OwnerCanNotBeDeleted = "El Propietario no puede ser borrado, porque tiene registros relacionados.";

        public const string PetCanNotBeDeleted = "Las Mascota no puede ser borrada, porque tiene registros relacionados.";
        public const string PetTypeInvalid = "Tipo de Mascota incorrecto.";
        public const string PetGenderInvalid = "Sexo de Mascota incorrecto.";
        public const string PetAlertTypeInvalid = "Tipo de Alerta de Mascota incorrecto.";
        public const string FreePetAlertInvalid = "Otra alerta de Mascota Invalida.";
        public const string PetTypeCanNotBeDeleted = "El Tipo de Mascota no puede ser borrado, porque tiene registros relacionados.";
        public const string PetGenderCanNotBeDeleted = "El Sexo de Mascota no puede ser borrado, porque tiene registros relacionados.";
        public const string PetAlertTypeCanNotBeDeleted = "El Tipo de Alerta no puede ser borrado, porque tiene registros relacionados.";


        public const string FailedToLogin = "Error al iniciar sesión.";
        public const string ConfirmationInstructionsSent = "¡Revisa tu correo y confirma tu cuenta! ¡Gracias por registrarte!";
        public const string SocialUserCreated = "Usuario Creado.";
        public const string UserNotFound = "Usuario no encontrado.";
        public const string UserNotCreated = "Usuario no creado.";
        public const string UserInvalid = "Usuario incorrecto.";
        public const string PetInvalid = "Mascota incorrecta.";
        public const string PetIsNotLost = "Mascota no esta perdida.";
        public const string EmailNotMatch = "El correo electrónico no corresponde a un usuario registrado.";
        public const string RecoverInstructionsSent = "Las instrucciones para recuperar su clave han sido enviadas al correo electrónico.";
        public const string PasswordResetSuccessful = "Restablecimiento de contraseña exitoso.";
        public const string PasswordChangedSuccessful = "La clave se cambio con exito.";
        public const string SettingsSavedSuccessful = "Se guardo la Configuración.";
        public const string ErrorResettingPassword = "Error al restablecer la contraseña.";

        public const string SavedSuccessful = "Se guardo correctamente.";
        public const string UpdatedSuccessful = "Se actualizó correctamente.";

        #endregion

        /// <summary>
        /// Generic outcomes outside the regions: a disallowed action, an unexpected failure and a
        /// malformed request.
        /// </summary>
        public const string SocialUserNotAllowed = "No puede realizar esta acción.";
        public const string ExceptionError = "Hubo un problema.";
        public const string BadRequest = "Request invalido.";


        #region Http Status Code 200

        public const string PetDoNotExist = "Mascota no existe.";
        public const string PetDeleted = "Mascota Borrada.";


        public const string PetAlertCreated = "Alerta Creada.";
        public const string PetAlertInvalid = "Alerta Invalida.";
        public const string PetImageMaxReached = "Alcanzo el máximo de imagenes permitidas.";
        public const string PetImageCreated = "Foto Agregada.";
        public const string PetImageDeleted = "Foto Borrada.";

        public const string FreePetAlertCreated = "Alerta Creada.";
        public const string FreePetAlertClosed = "Alerta Resuelta.";
        public const string Congratulations = "¡Felicitaciones!";

        public const string PetAlertDetailsLoadError = "No se puden ver los detalles.";

        public const string CommentCreated = "Comentario Creado.";

        public const string ReportedCreated = "Se Reporto la Alerta.";

        public const string EnterReceiveAlertsRange = "Ingrese el rango para recibir notificaciones.";
        /// <summary>
        /// This cannot be const because it interpolates an int, and C# allows const interpolated
        /// strings only when they are built from string constants. It is built once when the class
        /// is initialized, so with MaxKms = 10 it ends in "es de 10 Km."
        /// </summary>
        public static string MaxReceiveAlertsRange = $"El rango máximo para recibir notificaciones es de {ValuesConst.MaxKms} Km.";
        public const string EnterSendAlertsRange = "Ingrese el rango para enviar alertas.";

        public const string PetImageRequired = "Debes escoger una foto para tu mascota.";
        public const string OwnerImageRequired = "Debes escoger una foto para tu perfil.";
        public const string FreePetAlertImageRequired = "Debes incluir una foto de la mascota.";

        public const string CaptchaRequired = "Realiza la verificación Captcha.";
        public const string LatLongNotFound = "No se puede acceder a su localización.";

        #endregion

    }

    /// <summary>
    /// Templates filled with positional arguments. {0} is the field name and higher indexes are
    /// attribute values, following the DataAnnotations convention when used as an ErrorMessage.
    /// </summary>
    public static class ModelErrorMessagesConst
    {
        public const string RequiredError = "{0} es obligatorio.";
        public const string EmailAddressError = "{0} no es un correo valido.";
        public const string MaxLengthError = "{0} no puede tener mas de {1} caracteres.";

        public const string MinLengthError = "{0} debe tener una longitud mínima de {1}";

        /// <summary>
        /// Uses {2} before {1} because with StringLength {1} is the maximum and {2} the minimum.
        /// For example, StringLength(20, MinimumLength = 6) on Password gives "Password debe
        /// contener entre 6 y 20 caracteres."
        /// </summary>
        public const string MaxLengthPasswordError = "{0} debe contener entre {2} y {1} caracteres.";

        public const string RangeError = "Debe seleccionar un registro.";
        /// <summary>
        /// With Range, {1} is the minimum and {2} the maximum, so this shows the lower bound and
        /// LowerThanError the upper one. Neither includes the field name.
        /// </summary>
        public const string GreaterThanError = "Ingresa un valor mayor que {1}.";
        public static string LowerThanError = "Ingresa un valor menor que {2}.";
        /// <summary>
        /// With Compare, {0} is this field's display name and {1} is the name of the field it must
        /// equal.
        /// </summary>
        public const string PasswordConfirmDoNotMatch = "{0} y {1} no concuerdan.";

    }

    /// <summary>
    /// Shared limits and settings; the image paths are site-relative URLs beginning with a slash.
    /// </summary>
    public static class ValuesConst
    {
        public const string NoImage = "/images/no_image.png";
        public const string NoUserImage = "/images/no_user.png";
        public const int MaxImageSize = 68500;
        public const int MaxPetImages = 3;
        /// <summary>
        /// Kilometre limit for alert ranges, also interpolated into
        /// MessagesConst.MaxReceiveAlertsRange.
        /// </summary>
        public const int MaxKms = 10;
        public const int RegistrationCodeLength = 6;

        //Notificaciones
        public const string ListenConnectionString = "Endpoint=sb://notifyhub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<LISTEN_ACCESS_KEY>";
        public const string ListenManageSendConnectionString = "Endpoint=sb://notifyhub.example/;SharedAccessKeyName=DefaultFullSharedAccessSignature;SharedAccessKey=<FULL_ACCESS_KEY>";
        public const string NotificationHubName = "LorlaLiaPNHub";
        public const string NotificationChannelName = "LorlaLiaNotifyChannel";
        public const string LorlaLiaTag = "lorlaLiaCommunity";
        /// <summary>
        /// JSON payload with a data object holding one message field. $(messageParam) is a template
        /// expression filled from a property named messageParam when a templated notification is
        /// sent.
        /// </summary>
        public const string FCMTemplateBody = "{\"data\":{\"message\":\"$(messageParam)\"}}";
        public const string AppRequestCode = "<APP_REQUEST_CODE>";

    }

    /// <summary>
    /// Role names kept as strings so that role checks and assignments use the same spelling.
    /// </summary>
    public static class RolesConst
    {
        public const string Manager = "Manager";
        public const string Owner = "Owner";
    }

}
