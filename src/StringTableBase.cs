/*
 * Supplies the user-facing texts of the update, unpacking and connection flow through numbered
 * virtual methods. StringTableBase returns Simplified Chinese, StringTable10 overrides every
 * method with English and StringTable23 with Korean, so a caller holding a base reference gets the
 * language of whichever instance it was given. Several texts are composite format strings whose
 * placeholders and format specifiers match across languages, so one string.Format call with the
 * same arguments fits each table. A new text needs a virtual here plus an override in each
 * subclass, or that subclass shows the Chinese base text.
 */
using System;

/// <summary>
/// Each method returns a fixed literal; nothing is cached or loaded, so a call has no side effects
/// and always yields the same string.
/// </summary>
public class StringTableBase
{
	public virtual string STR_4()
	{
        
        return "确定";
	}
	public virtual string STR_5()
	{
        
        return "取消";
	}
	public virtual string STR_6()
	{
        
        return "网络环境检测，请稍等...";
	}
	/// <summary>
	/// Format string with two arguments shown inside parentheses, e.g. 2 and 5 give "(2/5)".
	/// </summary>
	public virtual string STR_7()
	{
        
        return "检测网络({0}/{1})";
	}
	public virtual string STR_8()
	{
        
        return "解析资源服域名失败，请稍后再尝试";
	}
	public virtual string STR_9()
	{
        
        return "无法连接资源服，请稍后再尝试";
	}
	public virtual string STR_10()
	{
        
        return "资源服务器脚本运行失败";
	}
	public virtual string STR_11()
	{
        
        return "获取安装包信息失败";
	}
	public virtual string STR_13()
	{
        
        return "没有检测到可用网络，请检查网络是否正常！";
	}
	public virtual string STR_17()
	{
        
        return "更新包下载完毕，即将安装新版本！";
	}
	public virtual string STR_21()
	{
        
        return "正在连接资源服务器...";
	}
	public virtual string STR_26()
	{
        
        return "游戏会话关闭，请检查您的网络！";
	}
	public virtual string STR_39()
	{
        
        return "游戏资源有新版本,是否需要更新？";
	}
	public virtual string STR_40()
	{
        
        return "更新包下载失败，程序即将退出！";
	}
	public virtual string STR_47()
	{
        
        return "资源更新中...";
	}
	/// <summary>
	/// Expects three numeric arguments: two megabyte sizes with one decimal (F1) and a speed in
	/// KB/s with two (F2); e.g. 1.24, 10 and 3.456 render as 1.2, 10.0 and 3.46. The trailing space
	/// is part of the text.
	/// </summary>
	public virtual string STR_48()
	{
        
        return "当前资源加载:{0:F1} MB,   总大小:{1:F1} MB,   速度:{2:F2} KB/s ";
	}
	public virtual string STR_49()
	{
        
        return "开始下载更新包...";
	}
	public virtual string STR_56()
	{
        
        return "开始本地验证...";
	}
	public virtual string STR_57()
	{
        
        return "开始网络验证...";
	}
	public virtual string STR_60()
	{
        
        return "正在验证更新文件...";
	}
	public virtual string STR_61()
	{
        
        return "正在获取服务器版本...";
	}
	public virtual string STR_72()
	{
        
        return "更新正在进行中，是否中断更新？";
	}
	/// <summary>
	/// One argument, a size in MB with one decimal; the \n splits the prompt into two lines.
	/// </summary>
	public virtual string STR_77()
	{
        
        return "游戏资源有新版本(下载大小{0:F1} MB)\n是否开始下载？";
	}
	/// <summary>
	/// No arguments; \n puts the warning and the question on separate lines.
	/// </summary>
	public virtual string STR_79()
	{
        
        return "当前网络非WIFI环境，可能会产生流量费用\n是否继续下载？";
	}
	public virtual string STR_80()
	{
        
        return "检测网络...";
	}
	public virtual string STR_82()
	{
        
        return "更新文件出现错误，请稍候再试";
	}
	public virtual string STR_83()
	{
        
        return "配置文件读取错误！";
	}
	public virtual string STR_84()
	{
        
        return "获取当前应用程序版本信息失败！";
	}
	public virtual string STR_85()
	{
        
        return "本地版本列表读取错误，无法更新！";
	}
	public virtual string STR_86()
	{
        
        return "服务器版本列表读取错误，无法更新！";
	}
	public virtual string STR_87()
	{
        
        return "您取消了更新游戏包，程序即将退出！";
	}
	public virtual string STR_90()
	{
        
        return "您的网络不给力，请稍候再试！";
	}
	public virtual string STR_92()
	{
        
        return "连接超时,请重新登录！";
	}
	public virtual string STR_93()
	{
        
        return "服务器无法连接，请重新选服！";
	}
	public virtual string STR_94()
	{
        
        return "资源服务器无法访问";
	}
	public virtual string STR_96()
	{
        
        return "下载资源文件出错";
	}
	public virtual string STR_97()
	{
        
        return "连接资源服务器错误";
	}
	/// <summary>
	/// The field name U8_AUTH_URL is literal text and appears unchanged in every language.
	/// </summary>
	public virtual string STR_98()
	{
        
        return "打包配置文件错误:U8_AUTH_URL字段是空";
	}
	/// <summary>
	/// Like STR_98, quotes the field name newgame_spid verbatim.
	/// </summary>
	public virtual string STR_99()
	{
        
        return "打包配置文件错误:newgame_spid字段是空";
	}
	public virtual string STR_100()
	{
        
        return "游戏版本过低,请更新后再进入游戏!";
	}
	public virtual string STR_1000()
	{
        
        return "正在解压资源";
	}
	/// <summary>
	/// Two format arguments rendered as {0}/{1}, e.g. 3 and 40 give "3/40".
	/// </summary>
	public virtual string STR_1001()
	{
        
        return "首次启动游戏解压资源{0}/{1}，(不消耗流量)";
	}
	public virtual string STR_1002()
	{
        
        return "解压资源失败,请检查磁盘是否有足够空间";
	}
	/// <summary>
	/// Contains a \n line break; each subclass also splits its version into two lines.
	/// </summary>
	public virtual string STR_1003()
	{
        
        return "检测到您当前语言为简体中文\n为更好体验游戏您需要下载简体中文";
	}
	public virtual string STR_1004()
	{
        
        return "提示";
	}
}
/// <summary>
/// Overrides all 45 base methods with English text, so no call on this table falls back to Chinese;
/// placeholders match the base.
/// </summary>
public class StringTable10 : StringTableBase
{
	public override string STR_4()
	{
        
        return "Confirm";
	}
	public override string STR_5()
	{
        
        return "Cancel";
	}
	public override string STR_6()
	{
        
        return "Detecting network environment,please wait...";
	}
	public override string STR_7()
	{
        
        return "Detecting network({0}/{1})";
	}
	public override string STR_8()
	{
        
        return "DNS failure, please try again later";
	}
	public override string STR_9()
	{
        
        return "Server Connection failure,please try again later";
	}
	public override string STR_10()
	{
        
        return "Run script failure";
	}
	public override string STR_11()
	{
        
        return "Data acquisition failure";
	}
	public override string STR_13()
	{
        
        return "Network unconnected，please check it!";
	}
	public override string STR_17()
	{
        
        return "Update downloaded，start install!";
	}
	public override string STR_21()
	{
        
        return "Connect to the server...";
	}
	public override string STR_26()
	{
        
        return "Session closed,please check your network!";
	}
	public override string STR_39()
	{
        
        return "New version is available now,want to update?";
	}
	public override string STR_40()
	{
        
        return "Update download failure，program closed!";
	}
	public override string STR_47()
	{
        
        return "Resource Updating...";
	}
	/// <summary>
	/// Same three placeholders and F1/F1/F2 specifiers as the base, so the caller's argument list
	/// need not change per language.
	/// </summary>
	public override string STR_48()
	{
        
        return "Resource loading:{0:F1} MB,   Size:{1:F1} MB,   speed:{2:F2} KB/s ";
	}
	public override string STR_49()
	{
        
        return "Update downloading...";
	}
	public override string STR_56()
	{
        
        return "Local verifying...";
	}
	public override string STR_57()
	{
        
        return "Network verifying...";
	}
	public override string STR_60()
	{
        
        return "Update files verifying...";
	}
	public override string STR_61()
	{
        
        return "Server version acquiring...";
	}
	public override string STR_72()
	{
        
        return "Update processing，confirm to interrupt?";
	}
	/// <summary>
	/// Keeps the single {0:F1} argument; e.g. 12.5 renders as "(Size12.5 MB)".
	/// </summary>
	public override string STR_77()
	{
        
        return "New version is available(Size{0:F1} MB)\nDownload now?";
	}
	public override string STR_79()
	{
        
        return "No WIFI connected,may cost traffic\nContinue to download?";
	}
	public override string STR_80()
	{
        
        return "Detecting network...";
	}
	public override string STR_82()
	{
        
        return "Update files error,please try again later";
	}
	public override string STR_83()
	{
        
        return "Category error！";
	}
	public override string STR_84()
	{
        
        return "Version data acquisition failure";
	}
	public override string STR_85()
	{
        
        return "Local list error,update failure!";
	}
	public override string STR_86()
	{
        
        return "Server list error，update failure!";
	}
	public override string STR_87()
	{
        
        return "Update cancelled，program closed!";
	}
	public override string STR_90()
	{
        
        return "Network unconnected，please try again later!";
	}
	public override string STR_92()
	{
        
        return "Connect time-out,please re-login";
	}
	public override string STR_93()
	{
        
        return "Server unconnected，please re-login";
	}
	public override string STR_94()
	{
        
        return "Resource server access error";
	}
	public override string STR_96()
	{
        
        return "Resource files download error";
	}
	public override string STR_97()
	{
        
        return "Resource server connect error";
	}
	public override string STR_98()
	{
        
        return "Category error:U8_AUTH_URLField is empty";
	}
	public override string STR_99()
	{
        
        return "Category error:newgame_spidField is empty";
	}
	public override string STR_100()
	{
        
        return "Version is too old,please update now";
	}
	public override string STR_1000()
	{
        
        return "Resource uncompressing";
	}
	public override string STR_1001()
	{
        
        return "Resource uncompressing{0}/{1}(No traffic consumption)";
	}
	public override string STR_1002()
	{
        
        return "Resource uncompressing failure,please check if the disk has enough space";
	}
	public override string STR_1003()
	{
        
        return "Current\u00A0language:English Traditional\nFor a\u00A0better\u00A0game\u00A0experience,please\u00A0download\u00A0English\u00A0Traditional\u00A0package";
	}
	public override string STR_1004()
	{
        
        return "Tips";
	}
}



/// <summary>
/// Overrides all 45 base methods with Korean text and keeps the base placeholders and format
/// specifiers, so the same format arguments fit.
/// </summary>
public class StringTable23 : StringTableBase
{
	public override string STR_4()
	{
        
        return "확인";
	}
	public override string STR_5()
	{
        
        return "취소";
	}
	public override string STR_6()
	{
        
        return "네트워크 환경 검사 중, 잠시만 기다려 주십시오...";
	}
	public override string STR_7()
	{
        
        return "네트워크 환경 검사 중({0}/{1})";
	}
	public override string STR_8()
	{
        
        return "리소스 서버 도메인 파싱 실패, 잠시 후 다시 시도해 주세요";
	}
	public override string STR_9()
	{
        
        return "리소스 서버 접속 실패. 잠시 후 다시 시도해주세요";
	}
	public override string STR_10()
	{
        
        return "리소스 서버 스크립트 실행 실패";
	}
	public override string STR_11()
	{
        
        return "설치 파일 정보 불어오기 실패";
	}
	public override string STR_13()
	{
        
        return "사용 가능한 네트워크가 검색되지 않았습니다. 네트워크 정상 여부를 확인해 주십시오！";
	}
	public override string STR_17()
	{
        
        return "업데이트팩 다운로드 완료. 새로운 버전을 설치합니다!";
	}
	public override string STR_21()
	{
        
        return "리소스 서버 접속 중...";
	}
	public override string STR_26()
	{
        
        return "게임 세션이 닫혔습니다. 네트워크를 확인해주세요!";
	}
	public override string STR_39()
	{
        
        return "새로운 리소스 버전이 있습니다. 업데이트 하시겠습니까?";
	}
	public override string STR_40()
	{
        
        return "업데이트팩 다운로드 실패. 프로그램이 곧 종료됩니다!";
	}
	public override string STR_47()
	{
        
        return "리소스 업데이트 중...";
	}
	/// <summary>
	/// Three arguments as in the base: {0} and {1} with one decimal, {2} with two.
	/// </summary>
	public override string STR_48()
	{
        
        return "현재 리소스 다운로드:{0:F1} MB,   총 크기:{1:F1} MB,   속도:{2:F2} KB/s ";
	}
	public override string STR_49()
	{
        
        return "업데이트팩 다운로드 시작...";
	}
	public override string STR_56()
	{
        
        return "로컬 인증 시작...";
	}
	public override string STR_57()
	{
        
        return "네트워크 인증 시작...";
	}
	public override string STR_60()
	{
        
        return "업데이트 파일 인증 중...";
	}
	public override string STR_61()
	{
        
        return "서버 버전 다운로드 중...";
	}
	public override string STR_72()
	{
        
        return "업데이트 진행 중. 업데이트를 중단하시겠습니까?";
	}
	/// <summary>
	/// One size argument before "MB"; the \n separates the notice from the download question.
	/// </summary>
	public override string STR_77()
	{
        
        return "새로운 리소스 버전이 있습니다(다운로드 크기{0:F1} MB)\n다운로드 하시겠습니까?";
	}
	public override string STR_79()
	{
        
        return "현재 WIFI 환경이 아니므로 데이터를 소모합니다\n다운로드 하시겠습니까?";
	}
	public override string STR_80()
	{
        
        return "네트워크 환경 검사 중...";
	}
	public override string STR_82()
	{
        
        return "파일 업데이트 오류 발생. 잠시 후 다시 시도해주세요";
	}
	public override string STR_83()
	{
        
        return "패치 파일 읽기 오류!";
	}
	public override string STR_84()
	{
        
        return "현재 APP 프로그램 버전 다운로드 실패!";
	}
	public override string STR_85()
	{
        
        return "로컬 서버 리스트 읽기 오류. 업데이트를 할 수 없습니다!";
	}
	public override string STR_86()
	{
        
        return "서버 리스트 읽기 오류. 업데이트를 할 수 없습니다!";
	}
	public override string STR_87()
	{
        
        return "게임팩 업데이트를 취소했습니다. 프로그램이 곧 종료됩니다!";
	}
	public override string STR_90()
	{
        
        return "네트워크가 불안정합니다. 잠시 후 다시 시도해주세요!";
	}
	public override string STR_92()
	{
        
        return "접속 시간이 초과되었습니다. 다시 로그인 해주세요!";
	}
	public override string STR_93()
	{
        
        return "서버에 접속할 수 없습니다. 다시 서버를 선택해주세요!";
	}
	public override string STR_94()
	{
        
        return "리소스 서버 접속 불가";
	}
	public override string STR_96()
	{
        
        return "리소스 파일 다운로드 오류";
	}
	public override string STR_97()
	{
        
        return "리소스 서버 접속 오류";
	}
	/// <summary>
	/// Keeps U8_AUTH_URL verbatim, matching the other tables.
	/// </summary>
	public override string STR_98()
	{
        
        return "패키지 설정 파일 오류:U8_AUTH_URL 필드가 비어 있습니다";
	}
	public override string STR_99()
	{
        
        return "패키지 설정 파일 오류:newgame_spid 필드가 비어 있습니다";
	}
	public override string STR_100()
	{
        
        return "게임 버전이 너무 낮습니다. 업데이트 후 다시 접속하십시오!";
	}
	public override string STR_1000()
	{
        
        return "리소스 압축 해제 중";
	}
	/// <summary>
	/// Two arguments, e.g. 3 and 40 give "3/40", followed by a note in parentheses.
	/// </summary>
	public override string STR_1001()
	{
        
        return "게임 첫 작동 시 리소스 압축 해제{0}/{1}(데이터 소모되지 않음)";
	}
	public override string STR_1002()
	{
        
        return "압축 해제 실패. 사용 가능한 저장 공간이 충족한지 확인해 주십시오";
	}
	/// <summary>
	/// Breaks into two lines at \n, like the base text.
	/// </summary>
	public override string STR_1003()
	{
        
        return "현재 시스템 언어가 한국어 간체 로 설정 되어있습니다\n원활한 게임을 위하여 한국어 간체 를 다운로드 해주세요.";
	}
	public override string STR_1004()
	{
        
        return "알림";
	}
}
