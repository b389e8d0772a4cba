/*
 * Fixed Arabic interface texts, kept as constants in three static classes grouped by use:
 * sent-code messages, account and password forms, and general button labels.
 */
namespace App.Resources.Language;

public static class Messages
{
    public const string resend_activation_code_mess_sent = "تم إرسال كود تفعيل جديد إلى ايميلك";
}

public static class Auth
{
    public const string reset_code_required = "الكود يجب أن يتألف من 6 خانات";
    public const string forgot_button = "اعادة تعيين كلمة المرور";
    public const string message_password = "الرجاء التأكد من ادخال كلمات المرور فقط.";
}

public static class General
{
    public const string ok = "فهمت";
}
