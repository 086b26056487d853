/// <summary>
/// Portuguese user-facing messages held as compile-time constants, grouped by flow: login, logout,
/// account editing, password recovery, registration, server connection, instructions and game
/// rooms. Several are format strings whose placeholders callers fill with String.Format.
/// Instructions fills INSTRUCTIONS_HEADER with the 1-based page and the page count, and the 0
/// before each placeholder is fixed text, so page 3 of 4 reads 03 DE 04. Because these are const,
/// their values are copied into the calling code when it is compiled.
/// </summary>
public class TextStrings
{
    //Geral
    public const string GENERAL_CONNECTING = "Conectando...";
    /// <summary>
    /// GENERAL_WAITING, LOGOUT_CONNECTING and EDIT_USER_ACCOUNT_CONNECTING share this text but are
    /// separate constants, so changing one leaves the others alone.
    /// </summary>
    public const string GENERAL_WAITING = "Aguarde...";

    //Login
    public const string LOGIN_CONNECTING = "Conectando...";
    public const string LOGIN_FAIL = "Não foi possível realizar o seu login.";

    //Logout
    public const string LOGOUT_CONNECTING = "Aguarde...";

    //Editar Conta do Usuario
    public const string EDIT_USER_ACCOUNT_CONNECTING = "Aguarde...";
    public const string EDIT_USER_ACCOUNT_SUCCESS = "As informações da sua conta foram alteradas com sucesso.";
    public const string EDIT_USER_ACCOUNT_FAIL = "Não foi possível alterar as informações da sua conta.";

    //Esqueceu a senha
    public const string FORGOT_PASS_TITLE = "Esqueceu a senha?";
    /// <summary>
    /// The email placeholder {0} sits inside escaped double quotes, which appear literally in the
    /// message.
    /// </summary>
    public const string FORGOT_PASS_TEXT = "Siga as intruções que foram enviadas para o email \"{0}\" e recupere sua senha.";

    //Registro
    public const string REGISTER_CONNECTING = "Conectando...";
    public const string REGISTER_FAIL = "Não foi possível realizar o seu registro.";
    public const string REGISTER_FAIL_UNEXPECTED = "Erro inexperado !";
    public const string REGISTER_FAIL_PASS_CANT_BE_EMPTY = "A senha não pode ser vazia, por favor digite uma senha.";
    public const string REGISTER_FAIL_PASS_MUST_BE_EQUAL = "A confirmação de senha não é igual a senha.";

    //Servidor Photon
    public const string PHOTON_SERVER_CONNECTING = "Conectando...";
    public const string PHOTON_SERVER_CONNECTED = "Conectado ao servidor.";
    public const string PHOTON_SERVER_CONNECT_FAIL = "Não foi possível conectar ao servidor.";
    public const string PHOTON_SERVER_DISCONNECT = "Você foi desconectado do servidor.";
    public const string PHOTON_MASTER_SERVER_CONNECTED = "Conectado ao servidor master.";
    public const string PHOTON_MASTER_CONNECT_FAIL = "Não foi possível conectar ao servidor master.";

    //Instruções
    public const string INSTRUCTIONS_HEADER = "INSTRUÇÕES - PAG 0{0} DE 0{1}";

    //Jogo no servidor Photon
    public const string PHOTON_CREATING_GAME_ROOM = "Criando a sala...";
    /// <summary>
    /// Format with two placeholders: {0} is wrapped in square brackets and {1} ends the name.
    /// </summary>
    public const string PHOTON_ROOM_NAME = "[{0}] - Jogo do {1}";
    public const string PHOTON_JOIN_GAME_ROOM_FAIL = "Não foi possível entrar na sala.";
    public const string PHOTON_ROOM_TAG_ADVANCED = "AVANÇADO";
    public const string PHOTON_ROOM_TAG_NORMAL = "NORMAL";
    public const string PHOTON_JOIN_GAME_ROOM = "Entrando na sala...";
    /// <summary>
    /// Two counts, so 2 and 4 give 2 DE 4.
    /// </summary>
    public const string PHOTON_GAME_ROOM_PLAYER_COUNT = "{0} DE {1}";
}
