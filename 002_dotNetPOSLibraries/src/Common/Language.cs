/*
 * Translates short message ids such as "#0005" into fixed Chinese texts for the point-of-sale
 * front end: prompts, errors, dialog questions, button captions and receipt labels. One static
 * method does all the work with a single switch over exact id strings. A known id yields its
 * literal text, and an unknown id is handed back unchanged, so a missing entry shows up as the raw
 * id instead of raising an error. Many texts are .NET composite format templates with {0}, {1} and
 * similar placeholders, which the lookup never fills, so the caller must format the result with
 * matching arguments. No state is kept, so calls need no particular order.
 */
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;

namespace dotNetPOS.Libraries.Common
{
    /// <summary>
    /// Has no fields and no instances. Every text is a string literal inside GetString, so changing
    /// or adding a message means editing a case below. Nothing is read from files, resources or
    /// settings at run time, and the texts do not change with the current culture.
    /// </summary>
    public static class Language
    {
        /// <summary>
        /// 查找显示文本
        /// </summary>
        /// <param name="txtId">显示文本编号</param>
        public static string GetString(string txtId)
        {
            // The result starts out as the id itself, and that is what the method returns when no
            // case matches: GetString("#ABC") returns "#ABC". A null id also matches none of the
            // constant case labels, so the method then returns null, and a caller that formats or
            // displays the result must allow for that.
            string res = txtId;
            // Matching is an exact, case-sensitive comparison of the whole string. "#0005"
            // matches, but "#005", "0005" and "#0005 " do not. Keys are not all four digits after
            // the '#': "#00191", "#0025_01", "#0353-01" and "#02020202" are separate keys, not
            // variants of shorter ones. A new id only has to be unique, because C# rejects
            // duplicate case labels in one switch.
            switch (txtId)
            {
                // #0001 maps to an empty string, so its caller gets no visible text instead of the
                // id. #0497, #0498 and #0499 near the end of the switch behave the same way.
                case "#0001":
                    res = "";
                    break;
                case "#0002":
                    res = "初始化失败";
                    break;
                // The authorization titles here and in #0004, #0006 and #0010 have no placeholders
                // and can be shown as returned.
                case "#0003":
                    res = "单品折扣授权";
                    break;
                case "#0004":
                    res = "整单折扣授权";
                    break;
                // Needs one argument, the item shown in the literal square brackets. Formatting
                // with "A01" gives "商品[A01]不能改价!". The brackets are ordinary characters, not
                // format syntax, so they need no escaping.
                case "#0005":
                    res = "商品[{0}]不能改价!";
                    break;
                case "#0006":
                    res = "单品改价授权";
                    break;
                // Needs three arguments in this order: item, member special-price limit, and the
                // most units this sale may get at special price. With "A01", 5 and 2, the second
                // line reads "说明:商品[A01]会员特价限制销售数量为5,本单享受特价数量最多为2". The \r\n puts the explanation
                // on its own line.
                case "#0007":
                    res = "当前商品特价超过会员特价限售数量！\r\n说明:商品[{0}]会员特价限制销售数量为{1},本单享受特价数量最多为{2}";
                    break;
                // #0008 takes two arguments (item and per-sale limit). #0009 takes three (item,
                // store-wide limit, remaining quantity). Both use the same two-line layout as
                // #0007.
                case "#0008":
                    res = "当前商品超过特价限购数量！\r\n说明:商品[{0}]每单特价限售数量为{1}。";
                    break;
                case "#0009":
                    res = "当前商品超过特价限购数量！\r\n说明:商品[{0}]全场特价限售数量为{1},剩余数量为{2}";
                    break;
                case "#0010":
                    res = "整单改价授权";
                    break;
                // One argument, the number of characters typed so far.
                case "#0011":
                    res = "已键入{0}字符.";
                    break;
                // One argument, the name of the function key that has no definition.
                case "#0012":
                    res = "功能键[{0}]未定义！";
                    break;
                case "#0013":
                    res = "请联系系统管理员！并请截屏！";
                    break;
                case "#0014":
                    res = "当前交易的柜台号与商品的柜组号不符!";
                    break;
                case "#0015":
                    res = "交易取消!重新开始交易!";
                    break;
                // The stock messages from here to #0020 differ in how many arguments they need.
                // #0016 and #0017 each take four: the item, its component item, the location, and
                // the stock figure. #0016 refuses the sale, while #0017 only warns that stock does
                // not cover this sale.
                case "#0016":
                    res = "商品[{0}]的成分商品:[{1}]在[{2}]的库存为: {3},库存不足,不允许销售!";
                    break;
                case "#0017":
                    res = "请注意:商品[{0}]的成分商品:[{1}]在[{2}]的库存为:{3} ,库存不足本单销售!";
                    break;
                // #0018 and #0019 each take three: item, location and stock. #0019 prints the
                // location without square brackets, unlike #0018.
                case "#0018":
                    res = "请注意:商品[{0}]在[{1}]的库存为:{2}, 已不足销售！";
                    break;
                case "#0019":
                    res = "商品[{0}]在{1}的库存为:{2},库存不足,不允许销售！";
                    break;
                // #00191 is its own key, not #0019 with a suffix. It takes four arguments, with
                // the fourth the redemption quantity that exceeds stock.
                case "#00191":
                    res = "商品[{0}]在{1}的库存为:{2},少于兑换数量:{3},不允许兑换！";
                    break;
                // Four arguments: item, location, stock, and the quantity already sold in the
                // current sale. These are the ones that together exceed stock.
                case "#0020":
                    res = "商品[{0}]在[{1}]的库存为:{2},本单已销售数量为:{3},库存不足,不允许销售！";
                    break;
                case "#0021":
                    res = "商品[{0}]不存在，请确认输入的货号是否正确！";
                    break;
                case "#0022":
                    res = "当前状态，此功能键无效!";
                    break;
                case "#00221":
                    res = "离线状态下，要启用购物券付款，请在后台[购物券管理]->[券设置]中去除系统做券号管理的选中状态！";
                    break;
                // One argument, the self-assigned code that matched too many items. #02027 further
                // down has the same shape for a mnemonic code.
                case "#0023":
                    res = "自编码为{0}的商品数量太多，请选用其他方式输入!";
                    break;
                case "#0024":
                    res = "取消商品录入!";
                    break;
                case "#0025":
                    res = "读取商品信息失败!";
                    break;
                // The underscore and the "01" are part of the key, so callers must pass "#0025_01"
                // exactly. "#0025" alone returns the product-read failure text above instead.
                case "#0025_01":
                    res = "保存销售数据失败!";
                    break;
                case "#0026":
                    res = "电子秤条码输入有误,请重新输入!";
                    break;
                case "#0027":
                    res = "必须设置称重商品[{0}]的“计价方式”";
                    break;
                case "#0028":
                    res = "商品[{0}]已设定为不允许销售!";
                    break;
                // Two arguments, placed side by side with no separator before the square bracket.
                // The \r\n moves the request to enter a price onto a second line.
                case "#0029":
                    res = "{0}[{1}]价格为0!\r\n请输入价格!";
                    break;
                case "#0030":
                    res = "价格";
                    break;
                // {1:N2} formats the second argument as a number with two decimals and group
                // separators. Under a culture such as zh-CN, 8.5 becomes "8.50" and 1234.5 becomes
                // "1,234.50". Which culture applies depends on the caller, because string.Format
                // uses the current culture unless a provider is passed.
                case "#0031":
                    res = "商品[{0}]价格不能低于最低限价:{1:N2}";
                    break;
                case "#0032":
                    res = "当前商品售价是零,是否允许销售?";
                    break;
                case "#0033":
                    res = "输入的商品[{0}]是淘汰商品，请重新输入!";
                    break;
                // #0034 takes two arguments (item and original price). #00341 adds a third, the
                // minimum price, and its text tells the user that '0' there means no minimum.
                case "#0034":
                    res = "商品[{0}]改价，原售价为[{1}]，请输入新的价格";
                    break;
                case "#00341":
                    res = "商品[{0}]改价，原售价为[{1}]，最低限价为[{2}]('0'表示没有最低限价)，请输入新的价格";
                    break;
                case "#0035":
                    res = "取消改价.";
                    break;
                case "#0036":
                    res = "修改价格失败!\r\n后台[零售管理]->[POS设置]->[销售设置]已经设置不允许销售售价为0的商品!";
                    break;
                // Uses \n breaks and a full-width space. The text asks the user to choose confirm
                // to change the unit price and cancel to change the line subtotal, so it reads as
                // a two-button question.
                case "#0037":
                    res = "请选择议价类型:\n1 改'单价'请选确定　\n2 改'小计金额'请选取消!";
                    break;
                case "#0038":
                    res = "商品[{0}]价格不能低于最低商品限价.";
                    break;
                case "#00381":
                    res = "商品[{0}]价格不能低于最低折扣价.";
                    break;
                case "#0039":
                    res = "改价后，商品[{0}]价格低于进价！\n是否确定改价?";
                    break;
                case "#0040":
                    res = "您没有修改价格权限!";
                    break;
                case "#0041":
                    res = "您没有整单改价的权限!";
                    break;
                case "#0042":
                    res = "已有部分付款,不能再议价!";
                    break;
                case "#0043":
                    res = "整单金额为0，无须改价!";
                    break;
                case "#0044":
                    res = "此单商品均不允许议价!";
                    break;
                // #0045 references only {2}, so formatting it needs at least three arguments, and
                // only the third appears in the text. #0046 has the same wording but reads its
                // amount from {0}.
                case "#0045":
                    res = "整单优惠改金额,原金额为:{2},请输入折让金额!";
                    break;
                case "#0046":
                    res = "整单优惠改金额,原金额为:{0},请输入折让金额!";
                    break;
                case "#0047":
                    res = "金额";
                    break;
                // #0048 and #0049 follow the same pattern as #0045 and #0046: identical wording,
                // with the amount taken from {2} in the first and from {0} in the second.
                case "#0048":
                    res = "整单优惠改金额,原金额为:{2},请输入金额!";
                    break;
                case "#0049":
                    res = "整单优惠改金额,原金额为:{0},请输入金额!";
                    break;
                case "#0050":
                    res = "取消整单议价!";
                    break;
                // #0051 and #0061 hold identical text as separate literals, so editing one leaves
                // the other unchanged.
                case "#0051":
                    res = "收银员的折扣度不足,是否选择其他的收银员?";
                    break;
                case "#0052":
                    res = "整单议价金额不能低于{0}!";
                    break;
                case "#0053":
                    res = "当前无商品销售，操作取消!";
                    break;
                case "#0054":
                    res = "当前商品不能折扣!";
                    break;
                case "#0055":
                    res = "当前商品已是特价或已打过折!";
                    break;
                case "#0056":
                    res = "您没有单品折扣的权限!";
                    break;
                // One argument, the original price. The 1-99 range in this text and in #0060 is
                // wording only, and nothing here checks a discount value.
                case "#0057":
                    res = "单品折扣,原售价为{0},请输入折扣(1-99)!";
                    break;
                case "#0058":
                    res = "折扣";
                    break;
                case "#0059":
                    res = "取消折扣!";
                    break;
                case "#0060":
                    res = "折扣值输入错误!值应在1-99之间!";
                    break;
                case "#0061":
                    res = "收银员的折扣度不足,是否选择其他的收银员?";
                    break;
                case "#0062":
                    res = "折扣后，商品[{0}]价格低于进价！\n是否确定折扣?";
                    break;
                case "#0063":
                    res = "已有部分付款,不能再整单折扣!";
                    break;
                case "#0064":
                    res = "整单金额为0，无需折扣!";
                    break;
                case "#0065":
                    res = "您没有整单折扣的权限!";
                    break;
                case "#0066":
                    res = "整单折扣,请输入折扣(1-99)!";
                    break;
                case "#0067":
                    res = "当前已是结算状态，结算键无效!";
                    break;
                case "#0068":
                    res = "结算-现在开始付款";
                    break;
                case "#0069":
                    res = "金额输入错误,请重新输入!";
                    break;
                // One argument, the payment method that was not found.
                case "#0070":
                    res = "付款方式({0})不存在!";
                    break;
                case "#0071":
                    res = "退货状态下不允许按储值卡键！扫描商品后按结算键即可!";
                    break;
                // One argument, the largest change amount allowed.
                case "#0072":
                    res = "找零金额不能超过{0},请重新输入付款金额!";
                    break;
                case "#0073":
                    res = "找零";
                    break;
                case "#0074":
                    res = "支票付款";
                    break;
                case "#0075":
                    res = "信用(银行)卡号付款";
                    break;
                case "#0076":
                    res = "购物券付款";
                    break;
                // The angle brackets are literal characters around the single argument.
                case "#0077":
                    res = "取消<{0}>付款!";
                    break;
                case "#0078":
                    res = "支票号:";
                    break;
                case "#0079":
                    res = "卡号:";
                    break;
                case "#0080":
                    res = "券号:";
                    break;
                case "#0081":
                    res = "断网状态下,不能使用充值卡付款!";
                    break;
                case "#0082":
                    res = "编号为{0}的购物券已使用，请重新输入券号!";
                    break;
                case "#0083":
                    res = "当前商品没有优惠券特价!";
                    break;
                case "#0084":
                    res = "优惠券价为零，不能销售!";
                    break;
                case "#0085":
                    res = "优惠券数量输入";
                    break;
                case "#0086":
                    res = "数量";
                    break;
                case "#0087":
                    res = "操作取消!";
                    break;
                // Three arguments: row number, item code and new quantity. With 3, "A01" and 2 it
                // reads "将第3行货号为A01的商品数量修改为2。".
                case "#0088":
                    res = "将第{0}行货号为{1}的商品数量修改为{2}。";
                    break;
                case "#0089":
                    res = "退货数量不能大于原单数据！";
                    break;
                case "#0090":
                    res = "请正确输入数量值( 0.01 -{0}' )！";
                    break;
                case "#0091":
                    res = "当前商品为“电子秤商品”不能更改数量！";
                    break;
                case "#00911":
                    res = "当前商品计价方式为“计重”不能更改数量！";
                    break;
                case "#0092":
                    res = "您没有减少数量权限！";
                    break;
                case "#0093":
                    res = "当前系统设置为非称重商品禁止数量输入小数！";
                    break;
                // #0094 to #0096 report failures to save sales data. The first two say the system
                // switches to offline selling, and #0096 asks the user to contact an
                // administrator.
                case "#0094":
                    res = "保存销售数据失败!系统将自动转为断网销售状态!!!";
                    break;
                case "#0095":
                    res = "请注意!!!\r\n网络断开,转为断网销售!!!";
                    break;
                case "#0096":
                    res = "销售数据保存失败!请联系系统管理员!!!";
                    break;
                case "#0097":
                    res = "当前商品为赠品不能更改数量！";
                    break;
                case "#0098":
                    res = "现付金额输入错误!";
                    break;
                case "#0099":
                    res = "现付金额必须小于应付金额!";
                    break;
                case "#0100":
                    res = "充值卡付款";
                    break;
                case "#0101":
                    res = "请输入付款金额和卡号!";
                    break;
                case "#0102":
                    res = "取消当前充值卡付款";
                    break;
                case "#0103":
                    res = "请确认付款信息!";
                    break;
                case "#0104":
                    res = "当前充值卡退货";
                    break;
                case "#0105":
                    res = "未设置远程数据库连接参数!";
                    break;
                case "#0106":
                    res = "连接远程数据库失败!";
                    break;
                case "#0107":
                    res = "付款金额输入错误!";
                    break;
                case "#0108":
                    res = "请输入付款金额!";
                    break;
                case "#0109":
                    res = "付款金额不允许大于{0},请重新输入!";
                    break;
                case "#0110":
                    res = "请先输入卡号!";
                    break;
                case "#011001":
                    res = "请先输入会员名称!";
                    break;
                case "#011002":
                    res = "请先输入电话号码!";
                    break;
                case "#011003":
                    res = "请先输入身份证号!";
                    break;
                case "#0111":
                    res = "断网状态，操作取消!";
                    break;
                case "#0112":
                    res = "充值卡不存在或者有效期不对!";
                    break;
                case "#0113":
                    res = "当前卡不是充值卡，请插入充值卡!";
                    break;
                case "#0114":
                    res = "已达到限制的消费次数,不能再消费!";
                    break;
                // One argument, the card status that blocks use.
                case "#0115":
                    res = "当前充值卡处于{0}状态，不能使用!";
                    break;
                case "#0116":
                    res = "当前充值卡密码不正确,请重新输入卡密码!";
                    break;
                // #0117 takes the card balance and the reserve amount that must remain. #0118 and
                // #0119 each take a limit and the amount already spent, for the day and the month
                // respectively.
                case "#0117":
                    res = "当前充值卡余额为{0},不足消费！\r\n注: 充值卡留底金额为{1}";
                    break;
                case "#0118":
                    res = "当前充值卡每日消费限额{0}元,今日已消费{1}元!";
                    break;
                case "#0119":
                    res = "当前充值卡每月消费限额{0}元,本月已消费{1}元!";
                    break;
                case "#0120":
                    res = "扣减充值卡金额失败!";
                    break;
                case "#0121":
                    res = "取商品数量时遇到错误，请重试！\n";
                    break;
                case "#0122":
                    res = "返回充值卡金额失败!";
                    break;
                case "#0123":
                    res = "正在连接总部数据库......";
                    break;
                case "#0124":
                    res = "充值卡类型不确定!";
                    break;
                case "#0125":
                    res = "系统中不支持当前的充值卡类型!";
                    break;
                case "#0126":
                    res = "当前状态，退货键无效!";
                    break;
                case "#0127":
                    res = "当前已有商品销售，不能退货.";
                    break;
                case "#0128":
                    res = "您没有退货操作权限!";
                    break;
                case "#0129":
                    res = "退货授权";
                    break;
                case "#0130":
                    res = "请问是否按单退货?";
                    break;
                case "#0131":
                    res = "单笔取消授权";
                    break;
                case "#0132":
                    res = "放弃单笔取消！";
                    break;
                case "#0133":
                    res = "是否进入商品取消状态？\n不进入则删除最后一笔商品！\n请确认。";
                    break;
                case "#0134":
                    res = "进入商品取消状态……";
                    break;
                case "#0135":
                    res = "当前商品为条件组合促销，不能删除！";
                    break;
                case "#0136":
                    res = "删除商品{0}个商品！";
                    break;
                case "#0137":
                    res = "取消一笔付款，待付金额:{0}！";
                    break;
                case "#0138":
                    res = "放弃整单取消！当前交易继续进行！";
                    break;
                case "#0139":
                    res = "整单取消授权";
                    break;
                case "#0140":
                    res = "整单取消:";
                    break;
                case "#0141":
                    res = "请输入正确的退货单号!";
                    break;
                case "#0142":
                    res = "销售单[{0}]不存在!";
                    break;
                case "#0143":
                    res = "销售单[{0}]不存在充值付款!\r\n不能使用充值卡退款!";
                    break;
                case "#0144":
                    res = "销售单[{0}]已有过退货,不允许再次退货!";
                    break;
                case "#0145":
                    res = "数量必须大于等于0.00!";
                    break;
                // Both take a row number and a quantity. They differ only in whether the limit is
                // called the original sale quantity.
                case "#0146":
                    res = "第{0}行商品退货数量错误!\r\n退货数量不能大于原单销售数量{1}!";
                    break;
                case "#0146_1":
                    res = "第{0}行商品退货数量错误!\r\n退货数量不能大于数量{1}!";
                    break;
                case "#0147":
                    res = "请输入正确的退货数量(数字)!";
                    break;
                case "#0148":
                    res = "退货数量不能大于原单销售数量{0}!";
                    break;
                case "#0149":
                    res = "未读取到销售单[{0}]的商品数据!";
                    break;
                case "#0150":
                    res = "现在开始退货...";
                    break;
                // #0151 to #0157 are single-word column headings without placeholders. #0151 and
                // #0281 are both "货号", and #0152 and #0284 are both "品名", each held as separate
                // literals.
                case "#0151":
                    res = "货号";
                    break;
                case "#0152":
                    res = "品名";
                    break;
                case "#0153":
                    res = "售价";
                    break;
                case "#0154":
                    res = "退货数量";
                    break;
                case "#0155":
                    res = "小计金额";
                    break;
                case "#0156":
                    res = "退货";
                    break;
                case "#0157":
                    res = "行号";
                    break;
                case "#0158":
                    res = "第{0}行商品退货数量错误!\r\n退货数量不允许小于0.00";
                    break;
                case "#0159":
                    res = "按单退货开始...";
                    break;
                case "#0160":
                    res = "整单取消完毕，继续开始新交易。";
                    break;
                case "#0161":
                    res = "已有商品销售不允许切换柜台！";
                    break;
                case "#0162":
                    res = "请输入柜台号！";
                    break;
                case "#0163":
                    res = "柜台号{0}不存在！";
                    break;
                case "#0164":
                    res = "检查柜台号时遇到错误:\n";
                    break;
                case "#0165":
                    res = "请输入营业员编号！";
                    break;
                case "#0166":
                    res = "营业员{0}不存在！";
                    break;
                case "#0167":
                    res = "检查营业员信息时遇到错误:\n";
                    break;
                // No placeholder: the counter number shown is part of the literal.
                case "#0168":
                    res = "请注意:柜台号设为默认的[9999]";
                    break;
                case "#0169":
                    res = "输入柜号被取消！";
                    break;
                case "#0170":
                    res = "当前柜台{0}";
                    break;
                case "#0171":
                    res = "输入营业员被取消！";
                    break;
                case "#0172":
                    res = "当前营业员:";
                    break;
                case "#0173":
                    res = "放弃开钱箱！";
                    break;
                case "#0174":
                    res = "开钱箱授权";
                    break;
                case "#0175":
                    res = "现在在开钱箱...";
                    break;
                case "#0176":
                    res = "挂单失败:\n";
                    break;
                case "#0177":
                    res = "第{0}笔挂单，开始交易。";
                    break;
                case "#0179":
                    res = "是否确定删除所选挂单信息？";
                    break;
                case "#0180":
                    res = "无商品挂过单或数据损坏！";
                    break;
                case "#0181":
                    res = "调出挂单成功！";
                    break;
                // Four arguments in this order: the pending ticket's clerk and counter, then the
                // current clerk and counter. The \n breaks give one pair per line before the
                // question.
                case "#0182":
                    res = "挂单小票的营业员是[{0}]，柜台号是[{1}]，\n当前营业员是[{2}]，柜台号是[{3}]，\n请确认是否用当前营业员和柜台号替换？";
                    break;
                case "#0183":
                    res = "当前已有商品销售，查询交易查询键无效!";
                    break;
                case "#0184":
                    res = "当前已交易查询键状态,按“结算”键返回销售!";
                    break;
                case "#0185":
                    res = "您没有交易查询的操作权限!";
                    break;
                case "#01851":
                    res = "您没有收银对账的操作权限!";
                    break;
                case "#0186":
                    res = "查询交易授权";
                    break;
                case "#0187":
                    res = "已无上一张销售单!";
                    break;
                case "#0188":
                    res = "已无下一张销售单!";
                    break;
                case "#0189":
                    res = "交易查询读取小票数据失败!";
                    break;
                case "#0190":
                    res = "输入的商品不属于[{0}]销售单，请重新输入!";
                    break;
                case "#0191":
                    res = "商品是否按会员价(折扣)退货";
                    break;
                // Two arguments, the transaction number and the transaction time, formatted as the
                // caller supplies them.
                case "#0192":
                    res = "交易号:{0},交易时间:{1}，按任意键继续.";
                    break;
                case "#0193":
                    res = "开始新的交易...";
                    break;
                case "#0194":
                    res = "恢复上次销售信息!";
                    break;
                case "#0195":
                    res = "退出商品取消状态！";
                    break;
                case "#0196":
                    res = "货号[{0}]的商品不存在，退出取消模式！";
                    break;
                case "#01961":
                    res = "货号[{0}]的商品不存在！";
                    break;
                case "#0197":
                    res = "不存在要取消的商品！";
                    break;
                case "#0198":
                    res = "成功取消商品{0}个。";
                    break;
                case "#0199":
                    res = "原单是会员卡付款，不能再使用会员卡！";
                    break;
                case "#01991":
                    res = "已有业务发生，不能再使用会员卡！";
                    break;
                case "#01992":
                    res = "已部分付款，不能再使用会员卡！";
                    break;
                case "#01993":
                    res = "是否取消当前会员的交易？";
                    break;
                // The text maps the answers explicitly: yes means magnetic or barcode card, no
                // means IC card. #02034 uses the same mapping for the stored-value card.
                case "#01994":
                    res = "请选择会员卡类型。\n是:磁卡或条码卡；\n否:IC卡。";
                    break;
                case "#01995":
                    res = "请确认将会员卡插入到读卡器内！";
                    break;
                case "#01996":
                    res = "未输入有效会员卡号。";
                    break;
                case "#01997":
                    res = "已达到限制的消费次数,不能再消费！";
                    break;
                case "#01998":
                    res = "折扣率不能大于1.00！";
                    break;
                case "#01999":
                    res = "此卡是无效卡， 不能用作消费！";
                    break;
                case "#0200":
                    res = "此卡是挂失卡， 不能用作消费！";
                    break;
                case "#02001":
                    res = "此卡状态不正常，不能用作消费！";
                    break;
                case "#02002":
                    res = "无姓名";
                    break;
                case "#02003":
                    res = " 类型:";
                    break;
                // Four arguments: card number, name, points, and a fourth value appended right
                // after the points with no separator.
                case "#02004":
                    res = "会员卡号{0} 姓名[{1}] 积分:{2}{3}";
                    break;
                case "#02005":
                    res = "享受会员价特价优惠。";
                    break;
                case "#02006":
                    res = "享受会员特价优惠！";
                    break;
                case "#02007":
                    res = "享受会员折扣优惠！折扣:{0}";
                    break;
                case "#02008":
                    res = "会员[{0}]享受优惠:{1}\n";
                    break;
                case "#02009":
                    res = "会员[{0}]折扣优惠。\n";
                    break;
                case "#02010":
                    res = "会员卡和储值卡不可以同时使用！\n";
                    break;
                case "#02011":
                    res = "购物券券号[{0}],金额:{1}";
                    break;
                // #02012, #02013 and #02014 share one template and differ only in the currency
                // named. Each takes the amount as its only argument.
                case "#02012":
                    res = "人民币付款,金额:{0}";
                    break;
                case "#02013":
                    res = "港币付款,金额:{0}";
                    break;
                case "#02014":
                    res = "美元付款,金额:{0}";
                    break;
                case "#02015":
                    res = "商品{0}没有合同，不能销售！";
                    break;
                case "#02016":
                    res = "断网销售授权";
                    break;
                case "#02017":
                    res = "您没有断网销售操作权限!";
                    break;
                case "#02018":
                    res = "读取商品信息失败!系统将自动转为断网销售状态!!!";
                    break;
                case "#02019":
                    res = "所选删除项不存在表中!";
                    break;
                case "#02020":
                    res = "标准{0}不可以删除!";
                    break;
                case "#02021":
                    res = "删除用户自定义{0}成功!";
                    break;
                // {0} appears twice, and one argument fills both places. Formatting with X gives
                // "删除用户自定义X失败，网络不通或该X不存在!".
                case "#02022":
                    res = "删除用户自定义{0}失败，网络不通或该{0}不存在!";
                    break;
                case "#02023":
                    res = "当前不是联网状态，不能进行删除操作!";
                    break;
                case "#02024":
                    res = "你没有前台设置的权限";
                    break;
                case "#02025":
                    res = "你还有挂单没有处理，请处理完后再退出程序!";
                    break;
                case "#02026":
                    res = "开始付款!";
                    break;
                case "#02027":
                    res = "助记码为{0}的商品数量太多，请选择其他方式输入!";
                    break;
                case "#02028":
                    res = "当前商品的新售价为{0}";
                    break;
                // The percent sign sits outside the braces, so it is a literal character, not a
                // format specifier. With 85 the text reads "当前商品按85%的原价销售". #02030 works the same
                // way for the whole sale.
                case "#02029":
                    res = "当前商品按{0}%的原价销售";
                    break;
                case "#02030":
                    res = "整单商品按{0}%的原价销售";
                    break;
                case "#02031":
                    res = "充值金额输入错误!";
                    break;
                case "#02032":
                    res = "充值金额不能为0!";
                    break;
                case "#02033":
                    res = "付款金额不允许小于充值金额,请重新输入!";
                    break;
                case "#02034":
                    res = "请选择储值卡类型。\n是:磁卡或条码卡；\n否:IC卡。";
                    break;
                case "#02035":
                    res = "赠送商品不允许更改数量！";
                    break;
                case "#02036":
                    res = "选择即时打印时不允许更改数量！";
                    break;
                case "#02037":
                    res = "已使用了优惠券的商品不允许更改数量！";
                    break;
                case "#02038":
                    res = "当前状态，换货键无效！";
                    break;
                case "#02039":
                    res = "当前已有商品销售，不能换货！";
                    break;
                case "#02040":
                    res = "换货";
                    break;
                case "#02041":
                    res = "您没有换货操作权限！";
                    break;
                case "#02042":
                    res = "换货授权";
                    break;
                case "#02043":
                    res = "不支持退货改价，请开启此功能";
                    break;
                case "#02044":
                    res = "赠品不允许改价！";
                    break;
                // Two arguments, the back-end database version found and the version recommended.
                // The text ends with a yes/no question about continuing.
                case "#0201":
                    res = "后台数据库版本为:{0}\n建议升级到{1}以后的版本。\n继续使用可能导致严重数据错误, 是否继续？";
                    break;
                // One argument, the machine's IP address. #02020202 carries the same instructions
                // after an opening line about failed automatic registration. Its key is distinct
                // despite the repeated digits.
                case "#0202":
                    res = "本机IP:{0}尚未在后台指定当前收银机的POS机号！\n   请与管理员联系。\n在“零售管理->POS登记”中增加POS机。\n\n您也可以联系后台管理员在POS设置中勾选[POS机自动登记]选项，前台登录时即可自动登记！";
                    break;
                case "#02020202":
                    res = "无法完成POS机自动登记，需要手动登记（A1、A2等..）\n\n本机IP:{0}尚未在后台指定当前收银机的POS机号！\n   请与管理员联系。\n在“零售管理->POS登记”中增加POS机。";
                    break;
                // One argument, the configuration file path. The text names the [pos] section and
                // the cashno entry the user should edit there.
                case "#0203":
                    res = "本机IP地址无效，请手工在文件\n{0}的[pos]小节中编辑cashno=xx这一行，\nxx为你准备赋值的收银台号，不要使用99。";
                    break;
                case "#0204":
                    res = "机号为{0}的收银机异常退出或重复登录，请确认是否继续？";
                    break;
                case "#0205":
                    res = "当前分部类型为POS分部，\n请先在“设置--收银操作选项设置”中设置前台的出货仓库！";
                    break;
                case "#0206":
                    res = "班次信息设置不正确！";
                    break;
                // Two arguments: the last recorded use time and the current time.
                case "#0207":
                    res = "当前系统日期可能有错误:\n上次使用时间为:{0} 当前时间为:{1}\n请调整本机时间后再继续！\n是否继续？";
                    break;
                case "#0208":
                    res = "不能进入，请与软件供应商联系！";
                    break;
                case "#0209":
                    res = "系统库结构与初始化数据不完整，请确定是否“以管理员身份运行”本系统。";
                    break;
                // Three arguments, naming the server's type, the client's type and the client to
                // install. #0211 to #0214 are short type labels with no placeholders, and #0212
                // and #0213 hold the same text.
                case "#0210":
                    res = "客户端连锁属性与服务器不一致！\n服务器是[{0}]，客户端是[{1}]。\n请安装[{2}]的客户端！";
                    break;
                case "#0211":
                    res = "分店";
                    break;
                case "#0212":
                    res = "总部/单店";
                    break;
                case "#0213":
                    res = "总部/单店";
                    break;
                case "#0214":
                    res = "连锁分部";
                    break;
                case "#0215":
                    res = "机构编码:“{0}”格式不正确，请重新安装POS程序！";
                    break;
                // Two arguments: the system name and the user-count limit.
                case "#0216":
                    res = "您使用的[{0}]系统超过了用户数限制:{1}!";
                    break;
                case "#0217":
                    res = "服务器地址不允许使用“.”，请输入完整的服务器名称或服务IP地址！";
                    break;
                // Receipt labels that end with a colon and take no arguments, so the amount is
                // added after them.
                case "#0218":
                    res = "找零:";
                    break;
                case "#0219":
                    res = "折合人民币找零:";
                    break;
                case "#0220":
                    res = "POS.net程序已经有更新，建议下载最新安装包进行升级！\n是否继续？";
                    break;
                // #0221, #0223 and #0225 take a port as their only argument, #0222 takes a printer
                // name, and #0224 takes none.
                case "#0221":
                    res = "打印机打开失败!系统不支持端口为{0}的打印机!";
                    break;
                case "#0222":
                    res = "读取打印机<{0}>信息失败!";
                    break;
                case "#0223":
                    res = "打印机打开失败!端口{0}打不开!";
                    break;
                case "#0224":
                    res = "请注意: 未指定Windows驱动打印机名称!";
                    break;
                case "#0225":
                    res = "钱箱端口{0}打不开!";
                    break;
                // #0226 and #0228 are fixed receipt lines. #0227 takes an amount and a till
                // number, and #0229 takes a pending-order number and a time.
                case "#0226":
                    res = "整单取消收银员:";
                    break;
                case "#0227":
                    res = "金额:{0}  收银台号:{1}";
                    break;
                case "#0228":
                    res = "===挂单凭证===";
                    break;
                case "#0229":
                    res = "第{0}笔挂单 时间:{1}";
                    break;
                case "#02291":
                    res = "输入不完整，请重新输入！";
                    break;
                case "#02292":
                    res = "初始化配置文件保存成功！";
                    break;
                case "#02293":
                    res = "注册表[{0}]不存在，请检查后台系统是否安装！";
                    break;
                case "#02294":
                    res = "Pos型分店机构编码不可以为空！";
                    break;
                case "#02295":
                    res = "你没有挂单权限！";
                    break;
                case "#02296":
                    res = "挂单授权";
                    break;
                // The device setup messages from here to #0250 mostly have no placeholders. The
                // exceptions are #0234 and #0242, which take a device name, #0244, which takes a
                // port, and #0245, which takes a name.
                case "#0230":
                    res = "网络“连通”状态下才可以增加打印机!";
                    break;
                case "#0231":
                    res = "网络“连通”状态下才可以修改打印机参数!";
                    break;
                case "#0232":
                    res = "请选择打印机后，再做“修改”!";
                    break;
                case "#0233":
                    res = "请输入打印机名称后再保存!";
                    break;
                case "#0234":
                    res = "打印机<{0}>已存在，不能重复增加!";
                    break;
                case "#0235":
                    res = "串口打印机印必须指定端口波特率!";
                    break;
                case "#0236":
                    res = "保存失败!";
                    break;
                case "#0237":
                    res = "保存成功!";
                    break;
                case "#0238":
                    res = "网络“连通”状态下才可以增加客显!";
                    break;
                case "#0239":
                    res = "请选择客显后，再做“修改”!";
                    break;
                case "#0240":
                    res = "网络“连通”状态下才可以修改客显参数!";
                    break;
                case "#0241":
                    res = "请输入客显名称后再保存!";
                    break;
                case "#0242":
                    res = "客显<{0}>已存在，不能重复增加!";
                    break;
                case "#0243":
                    res = "请指定客显通迅波特率再保存!";
                    break;
                case "#0244":
                    res = "打开客显失败!端口{0}打不开!";
                    break;
                case "#0245":
                    res = "读取客显<{0}>信息失败!";
                    break;
                case "#0246":
                    res = "请先选择打印机名称型号再测试.";
                    break;
                case "#0247":
                    res = "请先选择打印端口再测试.";
                    break;
                case "#0248":
                    res = "请先选择钱箱端口再测试!";
                    break;
                case "#0249":
                    res = "请先选择客显名称型号再测试!";
                    break;
                case "#0250":
                    res = "请先选择客显端口再测试!";
                    break;
                case "#0251":
                    res = "前台管理";
                    break;
                case "#0252":
                    res = "当前系统时间:";
                    break;
                // {0} is the cashier. {1:yyyy-MM-dd HH:mm:ss} prints a date and time with a
                // four-digit year and a 24-hour clock, if the argument is a date value, since a
                // string argument ignores the format. The text ends with a duration label and has
                // no placeholder for the duration.
                case "#0253":
                    res = "本机已经由收银员（{0}）锁定，如需解锁，输入该操作员密码。锁屏时间 {1:yyyy-MM-dd HH:mm:ss} 时长：";
                    break;
                case "#0254":
                    res = "警告:你将进入系统[培训状态]，该状态将不记录销售数据！";
                    break;
                case "#0255":
                    res = "[培训状态]";
                    break;
                case "#0256":
                    res = "退出";
                    break;
                case "#0257":
                    res = "请正确输入4位收银员编码！";
                    break;
                case "#0258":
                    res = "此收银员已经登录,请重新输入收银员编号!";
                    break;
                case "#0259":
                    res = "编号无效，重输收银员编号！";
                    break;
                case "#0260":
                    res = "试图以非法口令登录3次以上，系统拒绝进入！";
                    break;
                case "#0261":
                    res = "试图以非法口令登录3次以上，系统将关闭！";
                    break;
                case "#0262":
                    res = "口令错误，重新输入口令！";
                    break;
                case "#0263":
                    res = "操作员[{0}]非当前门店收银员，不能登录！";
                    break;
                case "#0264":
                    res = "验证收银员信息出错:\n";
                    break;
                // #0265 to #0267 describe the shift number in words: nine characters, the first
                // eight a date, and a final digit of 1-4. The lookup checks none of this.
                case "#0265":
                    res = "班次号的长度为9位，请重新输入！";
                    break;
                case "#02651":
                    res = "班次不能为空，请选择所需班次！";
                    break;
                case "#0266":
                    res = "班次号的前8位为日期且只能为昨天或今天，请重新输入！";
                    break;
                case "#0267":
                    res = "班次号的只能为[1-4]，请重新输入！";
                    break;
                case "#0268":
                    res = "本班收银结束，是否退出？";
                    break;
                // One argument, the key the user should press to quit. The \n breaks and leading
                // spaces lay the two choices out as indented lines.
                case "#0269":
                    res = "本班收银结束，是否退出？\n  <是>--[{0}] 退出系统\n  <否>--收银员换班重新登录";
                    break;
                case "#02691":
                    res = "系统进入屏保状态，请解锁！";
                    break;
                case "#0270":
                    res = "换班退出";
                    break;
                case "#0271":
                    res = "登录系统";
                    break;
                case "#0272":
                    res = "更新本地文件出错！";
                    break;
                case "#0273":
                    res = "您没有信息查询权限!";
                    break;
                case "#02731":
                    res = "信息查询!";
                    break;
                case "#02732":
                    res = "您没有库存查询权限!";
                    break;
                case "#02733":
                    res = "库存查询!";
                    break;
                case "#02734":
                    res = "您没有会员查询权限!";
                    break;
                case "#02735":
                    res = "会员查询!";
                    break;
                case "#0274":
                    res = "订金支付";
                    break;
                // From here to #0300 the labels end with a colon, or are bare column headings, and
                // take no arguments. A value is expected to follow them on a receipt or screen.
                case "#02741":
                    res = "单号:";
                    break;
                case "#02742":
                    res = "时间:";
                    break;
                case "#02743":
                    res = "仓库:";
                    break;
                case "#02744":
                    res = "金额:";
                    break;
                case "#0275":
                    res = "备注信息:";
                    break;
                case "#0276":
                    res = "工作状态:练习！";
                    break;
                case "#0277":
                    res = "收银机:";
                    break;
                case "#0278":
                    res = "收银员:";
                    break;
                case "#0279":
                    res = "营业员:";
                    break;
                case "#0280":
                    res = "柜台号:";
                    break;
                case "#0281":
                    res = "货号";
                    break;
                case "#0282":
                    res = "货号/品名";
                    break;
                case "#0283":
                    res = "货号/品名/单位";
                    break;
                case "#0284":
                    res = "品名";
                    break;
                case "#0285":
                    res = "单价";
                    break;
                case "#0286":
                    res = "数量";
                    break;
                case "#0287":
                    res = "小计";
                    break;
                case "#0288":
                    res = "原价:";
                    break;
                case "#0289":
                    res = "... 打印 ...";
                    break;
                case "#0290":
                    res = "打印完毕。";
                    break;
                case "#0291":
                    res = "数量:";
                    break;
                case "#0292":
                    res = "件数:";
                    break;
                case "#0293":
                    res = "折让:";
                    break;
                case "#0294":
                    res = "合计:";
                    break;
                case "#0295":
                    res = "原价总计:";
                    break;
                case "#0296":
                    res = "特价折让:";
                    break;
                case "#0297":
                    res = "退货款项:";
                    break;
                case "#0298":
                    res = "付款:";
                    break;
                case "#0299":
                    res = "充值卡余额:";
                    break;
                case "#0300":
                    res = "卡号:";
                    break;
                case "#0301":
                    res = "开始进入系统";
                    break;
                // Two arguments: cashier and time.
                case "#0302":
                    res = "收银员:{0} 时间:{1}";
                    break;
                // One argument, a permission name, shown between literal angle brackets.
                case "#0303":
                    res = "当前收银员没有<{0}>权限，请输入授权";
                    break;
                case "#0304":
                    res = "卡号位数不正确，请重新刷卡！";
                    break;
                case "#0305":
                    res = "不是有效的收银员！";
                    break;
                case "#0306":
                    res = "口令错误，重新输入口令！";
                    break;
                case "#0307":
                    res = "请输入收银员口令！";
                    break;
                case "#0308":
                    res = "授权人没有此权限！";
                    break;
                case "#03081":
                    res = "当前收银员无断网收银权限，断网状态时销售必须经过授权！";
                    break;
                // #0309, #0311 and #0312 each place their single argument after a \n, so the error
                // detail starts on its own line.
                case "#0309":
                    res = "检查授权人权限时遇到以下错误，请与管理员联系！\n{0}";
                    break;
                case "#0310":
                    res = "会员:";
                    break;
                case "#03101":
                    res = "会员姓名:";
                    break;
                case "#0311":
                    res = "处理流水号文件失败！\n向系统管理员联系解决问题。\n{0}";
                    break;
                case "#0312":
                    res = "警告:获得流水号失败！原因:\n{0}\n请向系统管理员联系解决问题。";
                    break;
                case "#0313":
                    res = "只能在正常销售状态下且无商品销售时，才退出收银状态！";
                    break;
                case "#0314":
                    res = "会员积分:";
                    break;
                case "#0315":
                    res = "本次积分:";
                    break;
                case "#0316":
                    res = "可用次数:";
                    break;
                case "#03161":
                    res = "有效日期:";
                    break;
                case "#0317":
                    res = "已经达到最大挂单数量限制，不能再挂单。";
                    break;
                case "#0318":
                    res = "断网状态下，不能修改设置。";
                    break;
                case "#0319":
                    res = "系统设置已经修改，请重新启动本系统！";
                    break;
                case "#0320":
                    res = "您没有POS设置的权限。";
                    break;
                // #0321 to #0342 are short operation names without placeholders. Some repeat texts
                // held elsewhere: "退货" also appears as #0156, "赠送" as #0551, and "换货" as #02040.
                case "#0321":
                    res = "退货";
                    break;
                case "#0322":
                    res = "赠送";
                    break;
                case "#0323":
                    res = "单笔折扣";
                    break;
                case "#0324":
                    res = "整单折扣";
                    break;
                case "#0325":
                    res = "现金收支";
                    break;
                case "#0326":
                    res = "整单取消";
                    break;
                case "#0327":
                    res = "收银对账";
                    break;
                case "#0328":
                    res = "挂单";
                    break;
                case "#0329":
                    res = "单笔取消";
                    break;
                case "#0330":
                    res = "交易议价";
                    break;
                case "#0331":
                    res = "交易查询";
                    break;
                case "#0332":
                    res = "开钱箱";
                    break;
                case "#0333":
                    res = "前台设置";
                    break;
                case "#0334":
                    res = "前台系统管理";
                    break;
                case "#0335":
                    res = "上传商品信息";
                    break;
                case "#0336":
                    res = "信息查询";
                    break;
                case "#0337":
                    res = "更改交易仓库";
                    break;
                case "#0338":
                    res = "补打印小票";
                    break;
                case "#0339":
                    res = "减少数量";
                    break;
                case "#0340":
                    res = "换货";
                    break;
                case "#0341":
                    res = "冲减积分";
                    break;
                case "#0342":
                    res = "未知";
                    break;
                // Two arguments: the old and new total sale amounts.
                case "#0343":
                    res = "整单销售金额由:{0} 改为:{1}";
                    break;
                case "#0344":
                    res = "返回销售状态！";
                    break;
                case "#0345":
                    res = "该商品[{0}]已经设置商品自定义快捷键！";
                    break;
                case "#0346":
                    res = "该快捷就[{0}]已被使用，请选择其他按键！";
                    break;
                case "#0347":
                    res = "数字按键不可使用，请选择其他按键！";
                    break;
                case "#0348":
                    res = "输入收银员编码位数不正确，请重新输入！";
                    break;
                case "#0349":
                    res = "断网销售";
                    break;
                case "#0350":
                    res = "\n打印机初始化遇到问题，将无法正常使用，请检查打印机设置是否正确。";
                    break;
                // One argument, the customer's name, placed before the greeting.
                case "#0351":
                    res = "{0}:今天是你的生日，祝您生日快乐!";
                    break;
                case "#0352":
                    res = "需要至少输入一个查询条件！";
                    break;
                case "#0353":
                    res = "该会员号不存在！";
                    // The hyphen and the two digits are part of each key, so "#0353-01" is
                    // distinct from "#0353" and from "#035301".
                    break;
                case "#0353-01":
                    res = "输入有误，查询不到任何会员信息！";
                    break;
                case "#0353-02":
                    res = "该卡号非充值卡！";
                    break;
                case "#0353-03":
                    res = "充值卡信息仅支持根据卡号查询！";
                    break;
                case "#0354":
                    res = "请输入冲减积分的会员卡号！";
                    break;
                case "#0355":
                    res = "礼品兑换积分不等于冲减积分，请纠正！";
                    break;
                case "#0356":
                    res = "冲减的积分必须大于零！";
                    break;
                case "#0357":
                    res = "卡失效或超过使用期！";
                    break;
                case "#0358":
                    res = "冲减的积分超过结余积分！";
                    break;
                case "#0359":
                    res = "输入冲减的积分不正确！";
                    break;
                case "#0360":
                    res = "只能在正常销售状态下且无商品销售时，才允许锁屏！";
                    break;
                case "#0361":
                    res = "更改数量";
                    break;
                case "#03611":
                    res = "更改数量授权";
                    break;
                case "#03612":
                    res = "你没有更改数量权限！";
                    break;
                case "#0440":
                    res = "请确认将IC卡放到读卡区(或将IC卡插入读卡器)！";
                    break;
                case "#0441":
                    res = "读卡器参数未设置！";
                    break;
                // Three arguments: card number, amount paid and remaining balance. #04421 has the
                // same layout for a different card kind.
                case "#0442":
                    res = "充值卡<{0}>付款{1},余额:{2}";
                    break;
                case "#04421":
                    res = "一卡通<{0}>付款{1},余额:{2}";
                    break;
                case "#0443":
                    res = "确认密码不正确!";
                    break;
                case "#0444":
                    res = "新密码不能为空!";
                    break;
                case "#0445":
                    res = "修改密码失败!";
                    break;
                case "#0446":
                    res = "修改密码成功!";
                    break;
                case "#0447":
                    res = "原卡密码不正确!";
                    break;
                case "#0448":
                    break;
                case "#0449":
                    break;
                case "#0450":
                    res = "读写器参数初始失败!";
                    break;
                case "#0451":
                    res = "读写器参数未初始!";
                    break;
                case "#0452":
                    res = "初始读写器失败!";
                    break;
                case "#0453":
                    res = "载入密码失败!";
                    break;
                // The only card-reader message with a placeholder. {0} follows the text directly
                // with no separator, so any spacing must come from the argument.
                case "#0454":
                    res = "寻卡失败，请将卡放置到刷卡区域{0}";
                    break;
                case "#0455":
                    res = "验证卡密码失败!";
                    break;
                case "#0456":
                    res = "读卡号失败!";
                    break;
                case "#0457":
                    res = "写卡号失败!";
                    break;
                case "#0458":
                    res = "验证写卡数据失败!";
                    break;
                case "#0459":
                    res = "读卡密码失败!";
                    break;
                case "#0460":
                    res = "要写的卡号与卡的卡号不一致，不能修改!";
                    break;
                case "#0461":
                    res = "写卡密码失败!";
                    break;
                case "#0462":
                    res = "读卡金额失败!";
                    break;
                case "#0463":
                    res = "写卡金额失败!";
                    break;
                case "#0464":
                    res = "制卡更改读写密码失败!";
                    break;
                case "#0465":
                    res = "还原出厂读写密码失败!";
                    break;
                // Progress and error lines for data upload and download. #0468, #0469 and #0486
                // end with a colon so that error detail can follow.
                case "#0466":
                    res = "上传交易数据...";
                    break;
                case "#0467":
                    res = "存在付款数据，但找不到商品流水数据！";
                    break;
                case "#0468":
                    res = "数据上传时遇到错误:";
                    break;
                case "#0469":
                    res = "上传系统日志失败:";
                    break;
                case "#0470":
                    res = "下传收银员信息...";
                    break;
                case "#0471":
                    res = "下传柜台信息...";
                    break;
                case "#0472":
                    res = "下传POS功能键设置...";
                    break;
                case "#0473":
                    res = "下传POS后台设置...";
                    break;
                case "#0474":
                    res = "下传商品信息...";
                    break;
                case "#0475":
                    res = "下传特价信息...";
                    break;
                case "#0476":
                    res = "下传机构价格信息...";
                    break;
                case "#0477":
                    res = "下传会员卡类别...";
                    break;
                case "#0478":
                    res = "下传会员卡类别折扣信息...";
                    break;
                case "#0479":
                    res = "下传会员卡信息...";
                    break;
                case "#0480":
                    res = "下传付款方式信息...";
                    break;
                case "#0481":
                    res = "下传仓库信息...";
                    break;
                case "#0482":
                    res = "下传商品类别信息...";
                    break;
                case "#0483":
                    res = "下传条码信息...";
                    break;
                case "#0484":
                    res = "下传商品组合信息...";
                    break;
                case "#0485":
                    res = "下传营业员信息...";
                    break;
                case "#0486":
                    res = "下载过程种遇到错误:";
                    break;
                case "#0487":
                    res = "下传打印机信息...";
                    break;
                case "#0488":
                    res = "下传客显信息...";
                    break;
                case "#0490":
                    res = "请输入收银员当前密码！";
                    break;
                case "#0491":
                    res = "请输入新密码！";
                    break;
                case "#0492":
                    res = "请重复输入新密码！";
                    break;
                case "#0493":
                    res = "两次输入新密码不一致，请重新输入新密码！";
                    break;
                case "#0494":
                    res = "输入原密码错误，请重新输入！";
                    break;
                case "#0495":
                    res = "更新密码失败,请稍候重试！";
                    break;
                case "#0496":
                    res = "收银员密码已经更新，请保管好新密码！";
                    break;
                // These three keys return an empty string instead of their id, unlike keys with no
                // case at all.
                case "#0497":
                    res = "";
                    break;
                case "#0498":
                    res = "";
                    break;
                case "#0499":
                    res = "";
                    break;
                case "#0500":
                    res = "收银对账单";
                    break;
                case "#0501":
                    res = "对账时间:";
                    break;
                case "#0502":
                    res = "至";
                    break;
                // Button captions with the shortcut key in brackets, such as "查询(F3)". Changing a
                // caption here does not change any key handling.
                case "#0503":
                    res = "查询(F3)";
                    break;
                case "#0504":
                    res = "返回(Esc)";
                    break;
                case "#0505":
                    res = "打印对账单后开钱箱(F5)";
                    break;
                case "#0506":
                    res = "本机尚有断网销售的数据未上传，请上传数据后再做对账操作！";
                    break;
                case "#0507":
                    res = "交班(F4)";
                    break;
                case "#0508":
                    res = "打印(F2)";
                    break;
                case "#0509":
                    res = "没有收银数据需要对账!";
                    break;
                case "#0510":
                    res = "自上次对账(截止:{0})后无收银数据！";
                    break;
                // Two arguments, the start and end of the reconciliation period. \r\n\r\n leaves a
                // blank line before the note, and the confirmation question follows after a single
                // \n.
                case "#0511":
                    res = "对账时间段:{0}～{1}\r\n\r\n并请确认断网销售数据已上传到后台数据库，否则断网销售数据将忽略不被统计，\n是否确认对账？\r\n";
                    break;
                case "#0512":
                    res = "操作成功！";
                    break;
                case "#0513":
                    res = "网络断开不能对账！";
                    break;
                case "#0514":
                    res = "交班对账开钱箱";
                    break;
                case "#0515":
                    res = "当前收银员还有{0}挂单未处理，请先对挂单进行处理后再继续。";
                    break;
                case "#0516":
                    res = "只能在正常销售状态下且无商品销售时才能进行交班操作。";
                    break;
                case "#0517":
                    res = "离线状态，不能使用库存查询!";
                    break;
                case "#0518":
                    res = "离线状态，不能使用会员查询!";
                    break;
                case "#0519":
                    res = "你没有冲减积分的权限！";
                    break;
                case "#0520":
                    res = "密码不正确，请输入正确密码！";
                    break;
                // The "~n" sequences are plain characters in a C# literal, not escapes. The lookup
                // does not turn them into line breaks.
                case "#0521":
                    res = "充值金额超过最大充值金额！请修正充值金额。~n~n您可以在会员管理-->会员设置-->充值业务中将这个限制开放。";
                    break;
                case "#0522":
                    res = "没有需要重复录入的交易数据！";
                    break;
                case "#0523":
                    res = "离线状态，不能使用商品查询!";
                    break;
                case "#0524":
                    res = "你没有系统管理的权限！";
                    break;
                case "#0525":
                    res = "离线状态，不能使用系统管理!";
                    break;
                case "#0526":
                    res = "输入格式有问题";
                    break;
                case "#0527":
                    res = "日志不存在或给其他程序打开";
                    break;
                case "#0528":
                    res = "请输入日期选择日志再删除";
                    break;
                case "#0529":
                    res = "日志删除成功";
                    break;
                case "#0530":
                    res = "POS打印日志不存在或给其他程序打开";
                    break;
                case "#0531":
                    res = "请输入日期选择POS打印日志再删除";
                    break;
                case "#0532":
                    res = "POS打印日志删除成功";
                    break;
                case "#0533":
                    res = "请输入正确的操作口令";
                    break;
                case "#0534":
                    res = "警告:\n\n执行该操作将删除当前数据库中的商品基本信息。\n请确认是否继续?\n";
                    break;
                case "#0535":
                    res = "不可以在断网下执行商品上传操作！";
                    break;
                case "#0536":
                    res = "上传商品信息成功！";
                    break;
                case "#0537":
                    res = "断网下不可以上传.....";
                    break;
                case "#0538":
                    res = "正在获取本地文件信息.....";
                    break;
                case "#0539":
                    res = "本地数据为空时不上传.....";
                    break;
                case "#0540":
                    res = "正在删除类别信息表.....";
                    break;
                case "#0541":
                    res = "正在插入类别信息";
                    break;
                case "#0542":
                    res = "正在删除商品信息表";
                    break;
                case "#0543":
                    res = "上传断网销售数据......";
                    break;
                case "#0544":
                    res = "执行传输更新存储过程.....";
                    break;
                case "#0545":
                    res = "更新会员积分.....";
                    break;
                case "#0546":
                    res = "你没有上传商品信息的权限！";
                    break;
                case "#0547":
                    res = "收银员编码不包括汉字或全角！";
                    break;
                case "#05471":
                    res = "密码只支持10位以下！";
                    break;
                case "#0548":
                    res = "如果想关闭此提示，请在前台营业设置-->收银参数设置-->安全 中关闭‘启动后台服务器更新’！";
                    break;
                case "#0549":
                    res = "您没有赠送的操作权限!";
                    break;
                case "#0550":
                    res = "备注:";
                    break;
                case "#0551":
                    res = "赠送";
                    break;
                case "#0552":
                    res = "必须在正常销售状态并已有商品项下，才能使用赠送键赠送所选商品！";
                    break;
                case "#0553":
                    res = "请输入商品，再使用赠送键赠送所选商品！";
                    break;
                // Two arguments: the item given away and its quantity.
                case "#0554":
                    res = "赠送商品[{0}]，数量[{1}]";
                    break;
                case "#0555":
                    res = "更换交易仓库不应该和现在仓库相同!";
                    break;
                case "#0556":
                    res = "确认将当前交易仓库切换至仓库[{0}]?";
                    break;
                case "#0557":
                    res = "您没有更换交易仓库的操作权限!";
                    break;
                case "#0558":
                    res = "更换交易仓库";
                    break;
                case "#0559":
                    res = "当前存在商品销售，不能修改此次交易的仓库信息！";
                    break;
                // One argument, the amount in the change wallet. The text spells out a
                // yes/no/cancel choice, so it reads as a three-button question.
                case "#0560":
                    res = "您的零钱包中存有零钱[{0}]，\n[是(Y)]付全部单据的零钱\n[否(N)]只付单据的零钱\n[取消(Cancel)]取消零钱包付款！";
                    break;
                case "#0561":
                    res = "是否将零钱[{0}]存进零钱包中?";
                    break;
                case "#0562":
                    res = "离线状态，不允许修改密码！";
                    break;
                // #0573 and #05731 take the same single argument. Each offers only a yes/no choice
                // about using the change wallet.
                case "#0563":
                    res = "整单可折扣金额为0，无需折扣!";
                    break;
                case "#0564":
                    res = "付款金额不可以为零，请重新输入！";
                    break;
                case "#0565":
                    res = "后台数据库版本有误，请升级到版本20110815，若还有问题，请联系管理员！";
                    break;
                case "#0566":
                    res = "退货原因: ";
                    break;
                case "#0567":
                    res = "锁屏状态，请收银员先解屏后再退出！";
                    break;
                case "#0568":
                    res = "您没有收银对账的操作权限!";
                    break;
                case "#0569":
                    res = "查询交易授权";
                    break;
                case "#0570":
                    res = "查询商品信息失败，请检查网络连接！";
                    break;
                case "#0571":
                    res = "离线状态，不允许使用交易查询！";
                    break;
                case "#0572":
                    res = "当前存在商品销售，不能修改交易仓库或者进行前台盘点！";
                    break;
                case "#0573":
                    res = "您的零钱包中存有零钱[{0}]，\n[是(Y)]使用零钱包付零钱\n[否(N)]不使用零钱包";
                    break;
                case "#05731":
                    res = "您的零钱包中存有零钱[{0}]，\n[是(Y)]全付零钱包中的零钱\n[否(N)]不使用零钱包";
                    break;
                case "#0574":
                    res = "是否将零钱存进储值卡中?";
                    break;
            }
            // Returns the matched literal, or the unchanged id (null for a null id) when no case
            // matched. Braces in the result are still placeholders, because nothing here formats
            // the text.
            return res;
        }
    }
}
